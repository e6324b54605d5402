/*
 * Plain data holder for one level: it keeps integer grids for the foreground, the play map, coin
 * placement and two layers each of near, mid and far background, plus a song name, enemy positions
 * and a background texture. The empty constructor leaves every field null, so loading code must
 * assign each property before anything reads it.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace GearHead
{
    class World
    {
        #region Fields
        /// <summary>
        /// This class does not check the grid sizes against each other, so layers of different
        /// sizes are accepted.
        /// </summary>
        private int[,] foreGround; 
        private int[,] gameMap; 
        private int[,] coinMap; 
        private int[,] nearBackground0; 
        private int[,] nearBackground1;
        private int[,] midBackground0; 
        private int[,] midBackground1;
        private int[,] farBackground0; 
        private int[,] farBackground1;
        private String songName;
        private Vector2[] enemyLocations;
        private Texture2D backgroundTexture;

        #endregion

        #region Methods
        public World()
        {
        }

        #endregion

        #region Properties
        /// <summary>
        /// Setters store the array reference itself, so later changes made through the caller's
        /// array show up here too.
        /// </summary>
        public int[,] ForeGround
        {
            get { return foreGround; }
            set { foreGround = value; }
        }
        public int[,] GameMap
        {
            get { return gameMap; }
            set { gameMap = value; }
        }
        public int[,] CoinMap
        {
            get { return coinMap; }
            set { coinMap = value; }
        }
        public int[,] NearBackground0
        {
            get { return nearBackground0; }
            set { nearBackground0 = value; }
        }
        public int[,] NearBackground1
        {
            get { return nearBackground1; }
            set { nearBackground1 = value; }
        }
        public int[,] MidBackground0
        {
            get { return midBackground0; }
            set { midBackground0 = value; }
        }
        public int[,] MidBackground1
        {
            get { return midBackground1; }
            set { midBackground1 = value; }
        }
        public int[,] FarBackground0
        {
            get { return farBackground0; }
            set { farBackground0 = value; }
        }
        public int[,] FarBackground1
        {
            get { return farBackground1; }
            set { farBackground1 = value; }
        }
        /// <summary>
        /// SongName is only a name; nothing here loads or plays it.
        /// </summary>
        public String SongName
        {
            get { return songName; }
            set { songName = value; }
        }
        public Texture2D BackgroundTexture
        {
            get { return backgroundTexture; }
            set { backgroundTexture = value; }
        }
        #endregion

    }
}
