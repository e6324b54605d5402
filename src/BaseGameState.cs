/*
 * Base game state that keeps the game's ContentManager and the game cast to GearHead; the
 * constructor throws InvalidCastException for any other game type.
 */
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace GearHead
{
    public class BaseGameState : XELibrary4.GameState
    {
        protected GearHead OurGame;
        protected ContentManager Content;

        public BaseGameState(Game game)
            : base(game)
        {
            Content = game.Content;
            OurGame = (GearHead)game;
        }
    }
}
