/*
 * Runs the in-level gameplay screen of a tile-based side-scroller. It holds the per-level data
 * tables and loads a level's eight tile layers from a text map file. On each Update it moves the
 * player, enemies, platforms and pickups and shifts per-layer scroll offsets; Draw then renders
 * the layers, sprites and HUD. StartGame must run first, because it creates the world, player and
 * effect and loads level 0. Later levels load from Update through the loadLevel flag. Update is a
 * chain of early returns, so game over, the death pause, the ready countdown, the level-complete
 * effect and screen transitions each suspend normal play.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.IO;
using XELibrary4;


namespace GearHead
{
    /// <summary>
    /// Pushed onto the game's state stack like the other states; StateChanged decides whether this
    /// screen keeps drawing and updating while another state sits on top of it.
    /// </summary>
    public sealed class PlayingState : BaseGameState, IPlayingState
    {

        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        /// <summary>
        /// Frame countdown for the zombie warning. Update pins it at 480 on every ready-countdown
        /// frame, and Draw lowers it on levels 8 and up. The warning shows while it is between 1
        /// and 300, so it appears 180 Draw calls after the countdown ends and lasts 300 more.
        /// </summary>
        int cantKillZombieCounter = 0;
        /// <summary>
        /// Values double as indices into myMaps and pos and as the order in which LoadMap reads
        /// layers from a map file. Reordering them changes the expected file layout and the scroll
        /// speed each layer gets from the input handlers.
        /// </summary>
        private enum LayerType
        {
            GameMap,
            CoinMap,
            NearBackground0,
            NearBackground1,
            MidBackground0,
            MidBackground1,
            FarBackground0,
            FarBackground1
        };
        FPS fps;

        Tile tile;
        TileMap[] myMaps;

        Texture2D texture;
        Texture2D levelCompleteTexture;
        Texture2D getReadyTexture;
        Texture2D headImage;
        BasicEffect effect;
        World world;
        int currentLevel;
        /// <summary>
        /// Screen-space x limits for the player, measured as Position.X plus pos[0].X. Past either
        /// limit the input handlers also shift every layer offset, which scrolls the level under
        /// the player.
        /// </summary>
        private const int leftMax = 400;
        private const int rightMax = 880;
        Random rand;

        /// <summary>
        /// Toggled by Update on calls whose total elapsed milliseconds are an exact multiple of 5.
        /// Draw uses it to blink the invincible player, fading loose coins, the low timer and
        /// several messages.
        /// </summary>
        bool gameFlashFast;

        /// <summary>
        /// Lets the very first Update skip the ready countdown and run one gameplay pass; that pass
        /// sets it to false and nothing sets it back, so every later countdown runs normally.
        /// </summary>
        bool firstRun = true;
        int dir = 1;
        /// <summary>
        /// Frames left in the Get Ready countdown, always armed with 240. Draw shows readyCounter /
        /// 60 as the digit: 240 shows 4 for one frame, 239..180 show 3, 179..120 show 2, 119..60
        /// show 1 and 59..1 show GO.
        /// </summary>
        int readyCounter;

        
        /// <summary>
        /// While isDying is true, Update runs only the player's own update until dieCounter, set to
        /// 90 on every death, reaches 0.
        /// </summary>
        bool isDying;
        int dieCounter;
        /// <summary>
        /// World-space area in which enemies are drawn and always updated. Each gameplay Update
        /// moves its X to -pos[0].X, so it starts at the left edge of the visible map and keeps the
        /// 1680 width from Initialize.
        /// </summary>
        Rectangle cameraRect;
        GameTime levelStartTime;

        /// <summary>
        /// renderTarget1 and renderTarget2 are handed to GaussianBlur.PerformGaussianBlur together
        /// with blurTarget, which receives the unblurred scene. All of them are created at viewport
        /// size in LoadContent.
        /// </summary>
        RenderTarget2D renderTarget1;
        RenderTarget2D renderTarget2;
        RenderTarget2D gameScreen;
        RenderTarget2D blurTarget;
        GaussianBlur gaussianBlur;
        Vector2 screenCenter;

        /// <summary>
        /// Spawn point for each of the 12 levels, indexed by currentLevel. It is read at level
        /// setup, after a death with lives left, and when the next level loads.
        /// </summary>
        Vector2[] playerStartPositions = {    new Vector2(192,427),
                                                new Vector2(192, 523),
                                                new Vector2(192,379),
                                                new Vector2(192,523),
                                                new Vector2(192,331),
                                                new Vector2(192,523),
                                                new Vector2(192,523),
                                                new Vector2(192,283),
                                                new Vector2(192,523),
                                                new Vector2(192,523),
                                                new Vector2(192,475),
                                                new Vector2(192,283)};

        /// <summary>
        /// Enemy spawn cells for one level as (column, row). SetUpSprites multiplies each entry by
        /// 48, so (39,10) becomes world position (1872, 480). The array length sets how many
        /// enemies the level gets.
        /// </summary>
        Vector2[] desertEnemies1 = {new Vector2(39,10),
        
                                    new Vector2(40,6),
                                    new Vector2(44,6),
                                    
                                    new Vector2(69,10),
                                    
                                    new Vector2(85,10),
                                    new Vector2(90,7),
                                    new Vector2(103,10),
                                    new Vector2(119,8),
                                    new Vector2(127,2),
                                    new Vector2(145,10),
                                    new Vector2(149,8),
                                    new Vector2(169,6),
                                    new Vector2(173,3)};


        Vector2[] desertEnemies2 = {new Vector2(37,9),
                                    new Vector2(70,9),
                                    new Vector2(92,10),
                                    new Vector2(91,9),
                                    new Vector2(102,9),
                                    new Vector2(130,10),
                                    new Vector2(145,10),
                                    new Vector2(170,10)};

        Vector2[] desertEnemies3 = {new Vector2(20,6),
                                    new Vector2(41,9),
                                    new Vector2(55,9),
                                    new Vector2(69,10),
                                    new Vector2(117,10),
                                    new Vector2(142,11),
                                    new Vector2(170,9),
                                    new Vector2(190,4)};

        Vector2[] desertEnemies4 = { new Vector2(19,10),
                                    new Vector2(32,10),
                                    new Vector2(42,9),
                                    new Vector2(53,8),
                                    new Vector2(67,10),
                                    new Vector2(82,10),
                                    new Vector2(108,7),
                                    new Vector2(121,6),
                                    new Vector2(131,9),
                                    new Vector2(151,10),
                                    new Vector2(137,3),
                                    new Vector2(175,3),
                                    new Vector2(177,9)};

        Vector2[] iceEnemies1 = {   new Vector2(10,10),
                                    new Vector2(41,10),
                                    new Vector2(66,9),
                                    new Vector2(81,9),
                                    new Vector2(118,10),
                                    new Vector2(125,10),
                                    new Vector2(129,9),
                                    new Vector2(146,10),
                                    new Vector2(124,6),
                                    new Vector2(157,9),
                                    new Vector2(175,5)};

        Vector2[] iceEnemies2 = {   new Vector2(25,10),
                                    new Vector2(53,9),
                                    new Vector2(67,9),
                                    new Vector2(76,8),
                                    new Vector2(90,7),
                                    new Vector2(108,9),
                                    new Vector2(120,9),
                                    new Vector2(134,9),
                                    new Vector2(176,9)};

        Vector2[] iceEnemies3 = {   new Vector2(35,10),
                                    new Vector2(42,7),
                                    new Vector2(59,7),
                                    new Vector2(83,5),
                                    
                                    new Vector2(113,9),
                                    new Vector2(138,9),
                                    new Vector2(158,9),
                                    new Vector2(172,10),
                                    new Vector2(186,9)};

        Vector2[] iceEnemies4 = {   new Vector2(7,10),
                                    new Vector2(28,9),
                                    new Vector2(47,8),
                                    new Vector2(59,7),
                                    new Vector2(75,7),
                                    new Vector2(70,9),
                                    
                                    new Vector2(89,9),
                                    
                                    new Vector2(100,6),
                                    new Vector2(112,10),
                                    new Vector2(144,9),
                                    new Vector2(168,9),
                                    new Vector2(188,9)};

        Vector2[] jungleEnemies1 = {new Vector2(41,9),
                                    new Vector2(65,5),
                                    new Vector2(60,10),
                                    new Vector2(88,9),
                                    new Vector2(99,8),
                                    new Vector2(109,9),
                                    new Vector2(121,1),
                                    new Vector2(145,10),
                                    new Vector2(159,6),
                                    new Vector2(159,10),
                                    new Vector2(170,10) };

        Vector2[] jungleEnemies2 = { new Vector2(23,7),
                                    new Vector2(33,10),
                                    new Vector2(45,10),
                                    new Vector2(63,10),
                                    new Vector2(83,10),
                                    new Vector2(99,10),
                                    new Vector2(123,10),
                                    new Vector2(143,7),
                                    new Vector2(155,10),
                                    new Vector2(171,10),
                                    new Vector2(183,2)};

        Vector2[] jungleEnemies3 = { new Vector2(34,8),
                                    new Vector2(26,2),
                                    new Vector2(44,3),
                                    new Vector2(56,4),
                                    new Vector2(60,10),
                                    new Vector2(86,9),
                                    new Vector2(111,10),
                                    new Vector2(134,9),
                                    new Vector2(152,10),
                                    new Vector2(172,10),
                                    new Vector2(163,3),
                                    new Vector2(177,3),
                                    new Vector2(184,10),
                                    new Vector2(190,6)};

        Vector2[] jungleEnemies4 = { new Vector2(8,10),
                                    new Vector2(25,10),
                                    new Vector2(46,10),
                                    new Vector2(61,5),
                                    new Vector2(69,9),
                                    new Vector2(81,10),
                                    new Vector2(81,4),
                                    new Vector2(91,5),
                                    new Vector2(106,9),
                                    new Vector2(122,9),
                                    new Vector2(120,3),
                                    new Vector2(139,2),
                                    new Vector2(154,5),
                                    new Vector2(163,6),
                                    new Vector2(173,6),
                                    new Vector2(173,10),
                                    new Vector2(189,4)};

        /// <summary>
        /// Seconds left on the level clock. Update subtracts elapsed time on each gameplay frame
        /// and tile 357 adds 10. Falling below 0 costs a life and reloads the level. StartGame and
        /// the end of every ready countdown reset it to 180.
        /// </summary>
        float gameTimer = 30;
        Vector2 startPos = new Vector2(350, 250);
        /// <summary>
        /// Map cell of the last item collected in CheckForBlockCollision.
        /// </summary>
        Vector2 lastColl = Vector2.Zero;

        /// <summary>
        /// Per-level dynamic objects. breakingBlocks and pickupObjects are passed into the player
        /// and enemy update calls, looseCoins is filled by CheckForEnemyCollision, and platforms is
        /// filled by SetUpSprites.
        /// </summary>
        private List<BreakingBlock> breakingBlocks;
        private List<BouncingCoin> looseCoins;
        private List<AnimatedSprite2D> pickupObjects;
        private List<MovingPlatform> platforms;

        /// <summary>
        /// Raw tile ids for the eight layers, indexed [row, column]. LoadMap fills them and setMap
        /// hands them to world and to the TileMap objects.
        /// </summary>
        int[,] gameMap;
        int[,] coinMap;
        int[,] nearMap0;
        int[,] midMap0;
        int[,] farMap0;
        int[,] nearMap1;
        int[,] midMap1;
        int[,] farMap1;
        Rectangle endLevelRect;

        /// <summary>
        /// Scroll offset per layer, indexed like LayerType. Each offset is applied as a translation
        /// when its layer is drawn. pos[0] is also added to the player's position for the
        /// screen-limit checks, and it sets cameraRect and the background's scroll.
        /// </summary>
        Vector2[] pos;
        Player mySprite;
        Enemy[] enemies;
        Level[] levels;

        AnimatedSprite2D carSprite;
        
        bool gameOver = false;
        /// <summary>
        /// Cleared on every gameplay Update and set again only while the player overlaps the exit
        /// without enough parts. The Draw prompt therefore shows only during that contact.
        /// </summary>
        bool needsMoreParts = false;

        Sprite2D part;
        /// <summary>
        /// Drives the level-complete blur. It is set to 10 on completion, and Update lowers it
        /// whenever total game time lands on a multiple of 100 ms. Draw blurs only while it is
        /// below 9.
        /// </summary>
        int blurCount = 0;
        bool trialComplete;
        bool levelComplete;
        bool loadLevel;
        bool gameFlash;
        Enemy tempEnemy;
        /// <summary>
        /// Round-robin index advanced once per gameplay Update. Together with the index half the
        /// array away, it picks which off-camera enemies still get updated this frame.
        /// </summary>
        int enemyToUpdate = 0;
        int xhk = 0;
        bool isJumping = false;
        bool onPlatform = false;
        int score;
        /// <summary>
        /// gears counts collected coins; they act as a shield on enemy contact and become score
        /// after a level. parts counts pickups toward the level's NumParts and doubles as the
        /// particle count during the level-complete effect.
        /// </summary>
        int gears;
        /// <summary>
        /// Draw frames left for the extra-life message; it is set to 300 when a world's last level
        /// is finished.
        /// </summary>
        int extraLifeCounter = 0;

        List<Rectangle> closeRects;

        /// <summary>
        /// While set, Update does nothing but move every layer offset 10 pixels toward 0 on each
        /// frame. It clears the flag once pos[0] is within 10 of the origin.
        /// </summary>
        bool screenTransitioning;
        int screenTransitionCounter;
        Vector2 desiredPosition;
        /// <summary>
        /// Frames of invincibility after losing gears to an enemy, set to 120. While it is above 0,
        /// enemies neither hurt the player nor can be stomped, and the player blinks.
        /// </summary>
        int invincibleCounter = 0;
        int parts;
        Vector2 textureOffset;
        /// <summary>
        /// Gear count at the moment the level was completed. Draw shows (maxCoins - gears) * 50 as
        /// the gear bonus while gears drain into score.
        /// </summary>
        int maxCoins = 0;
        bool drawZombieWarning = false;
        float textScale;
        int[,] map;
        int mapHeight;
        int mapWidth;

        /// <summary>
        /// Set by RenderToTarget on every Draw and reused right after it when Draw renders the
        /// player.
        /// </summary>
        private Matrix View;
        private Matrix Projection;

        /// <summary>
        /// Registers the instance as the IPlayingState game service, so other components can reach
        /// it through Game.Services.
        /// </summary>
        public PlayingState(Game game) : base(game)
        {
            graphics = OurGame.graphics;
            // Fixed reference point for centring HUD text and overlays; it is not read from the
            // viewport.
            screenCenter = new Vector2(640,360);
            game.Services.AddService(typeof(IPlayingState), this);
        }

        /// <summary>
        /// Initializes the component.
        /// </summary>
        public override void Initialize()
        {
            rand = new Random();
            textureOffset = Vector2.Zero;
            // Exit zone in world pixels. SetUpSprites puts the car at the same x. Update also
            // requires Position.X > 1000 before an overlap with this zone counts.
            endLevelRect = new Rectangle(9168, 480, 96, 96);
            levelStartTime = new GameTime();
            closeRects = new List<Rectangle>();
            // Starts 200 pixels left of the origin. The first gameplay Update replaces X with
            // -pos[0].X.
            cameraRect = new Rectangle(-200, 0, 1680, 720);
            gaussianBlur = new GaussianBlur(OurGame);
            readyCounter = 4 * 60;
            breakingBlocks = new List<BreakingBlock>();
            looseCoins = new List<BouncingCoin>();
            pickupObjects = new List<AnimatedSprite2D>();
            platforms = new List<MovingPlatform>();
            base.Initialize();
        }

        /// <summary>
        /// Copies the freshly loaded arrays into world and builds one TileMap per layer at its
        /// LayerType index, so it must run after LoadMap. The coin layer is a HitBlockMap;
        /// CheckForBlockCollision edits its Map and rebuilds it in place.
        /// </summary>
        private void setMap()
        {
            
            world.GameMap = gameMap;
            world.CoinMap = coinMap;
            world.NearBackground0 = nearMap0;
            world.MidBackground0 = midMap0;
            world.FarBackground0 = farMap0;
            world.NearBackground1 = nearMap1;
            world.MidBackground1 = midMap1;
            world.FarBackground1 = farMap1;

            myMaps = new TileMap[8];
            myMaps[(int)LayerType.GameMap] = new TileMap(graphics, world.GameMap);
            myMaps[(int)LayerType.CoinMap] = new HitBlockMap(graphics, world.CoinMap);
            myMaps[(int)LayerType.NearBackground0] = new TileMap(graphics, world.NearBackground0);
            myMaps[(int)LayerType.NearBackground1] = new TileMap(graphics, world.NearBackground1);
            myMaps[(int)LayerType.MidBackground0] = new TileMap(graphics, world.MidBackground0);
            myMaps[(int)LayerType.MidBackground1] = new TileMap(graphics, world.MidBackground1);
            myMaps[(int)LayerType.FarBackground0] = new TileMap(graphics, world.FarBackground0);
            myMaps[(int)LayerType.FarBackground1] = new TileMap(graphics, world.FarBackground1);
        }

        /// <summary>
        /// Load your graphics content.
        /// </summary>
        protected override void LoadContent()
        {
            spriteBatch = OurGame.SpriteBatch;
            levelCompleteTexture = Content.Load<Texture2D>("Textures\\LevelComplete2");
            getReadyTexture = Content.Load<Texture2D>("Textures\\GetReady2");
            headImage = Content.Load<Texture2D>("PlayerHead");
            // Each Level takes a tile texture, a background texture, a map file, an enemy table,
            // platform columns and the number of parts needed to finish. SetUpSprites multiplies
            // each platform column by 48, so the closing -20 in every list places a platform at x
            // = -960. Indices 0-3 use desert assets, 4-7 ice and 8-11 jungle; the same ranges pick
            // enemy sets in SetUpSprites and songs in SetLevelMusic.
            levels = new Level[12];
            levels[0] = new Level("DesertTiles", "DesertClouds", "Desert1.dat", desertEnemies1, new int[]{ 52, 120, 135, 161, -20}, 25);
            levels[1] = new Level("DesertTiles", "DesertClouds", "Desert2.dat", desertEnemies2, new int[]{ 124, -20 }, 13);
            levels[2] = new Level("DesertTiles", "DesertClouds", "Desert3.dat", desertEnemies3, new int[]{41, 55, 103, 169, -20 }, 19);
            levels[3] = new Level("DesertTiles", "DesertClouds", "Desert4.dat", desertEnemies4, new int[] { 43, 55, 81, 163, -20 }, 16);
            levels[4] = new Level("IceTiles", "IceClouds", "Ice1.dat", iceEnemies1, new int[]{ 42, 81, 144, -20 }, 24);
            levels[5] = new Level("IceTiles", "IceClouds", "Ice2.dat", iceEnemies2, new int[] { 53, 77, 108, 166, -20 }, 14);
            levels[6] = new Level("IceTiles", "IceClouds", "Ice3.dat", iceEnemies3, new int[] { 23, 41, 66, 115, 159, 190, -20 }, 13);
            levels[7] = new Level("IceTiles", "IceClouds", "Ice4.dat", iceEnemies4, new int[] { 33, 89, 128, 185, -20 }, 15);
            levels[8] = new Level("JungleTiles", "JungleClouds", "Jungle1.dat", jungleEnemies1, new int[] { 37, 89, 145, -20 }, 27);
            levels[9] = new Level("JungleTiles", "JungleClouds", "Jungle2.dat", jungleEnemies2, new int[] { 35, 57, 80, 123, 167, -20 }, 16);
            levels[10] = new Level("JungleTiles", "JungleClouds", "Jungle3.dat", jungleEnemies3, new int[] { 69, 114, 154, -20 }, 15);
            levels[11] = new Level("JungleTiles", "JungleClouds", "Jungle4.dat", jungleEnemies4, new int[] { 110, -20 }, 16);

            Viewport vp = this.GraphicsDevice.Viewport;
            int screenHeight = vp.Height;
            int screenWidth = this.GraphicsDevice.Viewport.Width;

            // The blur targets match the viewport so the blurred image can be drawn back at
            // Vector2.Zero with no scaling.
            renderTarget1 = new RenderTarget2D(GraphicsDevice, screenWidth, screenHeight,  false, GraphicsDevice.PresentationParameters.BackBufferFormat, DepthFormat.None);
            renderTarget2 = new RenderTarget2D(GraphicsDevice, screenWidth, screenHeight, false, GraphicsDevice.PresentationParameters.BackBufferFormat, DepthFormat.None);
            blurTarget = new RenderTarget2D(GraphicsDevice, screenWidth, screenHeight);

            GC.Collect();

        }

        /// <summary>
        /// Loads a level's map file, background texture and tile texture, the last one set on the
        /// shared effect, then puts the player back at the spawn. It does not rebuild myMaps;
        /// callers follow it with setMap.
        /// </summary>
        public void LoadWorldInformation(Level l)
        {
            LoadMap("Content\\Maps\\" + l.MapData);
            world.BackgroundTexture = Content.Load<Texture2D>(l.BackGroundImage);
            effect.Texture = Content.Load<Texture2D>(l.MapImage);
           
            SetUpSprites();
            ResetPlayer();

        }

        /// <summary>
        /// Stops the player, so a respawn does not keep the speed of the fall that cost the life.
        /// </summary>
        public void ResetPlayer()
        {
            mySprite.Velocity = Vector2.Zero;
        }

        /// <summary>
        /// Resets everything for a new run from level 0. The order matters: world must exist before
        /// LoadWorldInformation, effect must be created before it sets effect.Texture, and setMap
        /// must follow the map load.
        /// </summary>
        public void StartGame()
        {
            closeRects = null;
            closeRects = new List<Rectangle>();
            trialComplete = false;
            OurGame.GameOverState.EndGameStatus = (int)GameStatuses.Play;
            gameOver = false;
            levelComplete = false;
            parts = 0;
            gears = 0;
            score = 0;
            // 180 seconds, the same value the ready countdown restores when it ends.
            gameTimer = 3 * 60;
            currentLevel = 0;
            world = new World();


            // The Player must exist before SetUpSprites, which writes its position.
            mySprite = new Player(graphics, new int[,] { { 364, 364, 364, 364 },
                                                               { 363, 363, 363, 363 },
                                                               { 364, 365, 366, 367 },
                                                               { 360, 361, 362, 363 },
                                                               { 365, 365, 365, 365 },
                                                               { 362, 362, 362, 362 },
                                                               { 300, 301, 302, 303 }
                                                            }, 10);
            // Starts the desert song because currentLevel is already 0.
            SetLevelMusic();

            SetUpSprites();

            effect = new BasicEffect(GraphicsDevice);
            effect.TextureEnabled = true;
            effect.DiffuseColor = Color.White.ToVector3();

            LoadWorldInformation(levels[currentLevel]);

            setMap();
            
            pos = new Vector2[8];
            // All eight layer offsets start at zero, so every layer begins aligned with the world
            // origin.
            pos[0] = pos[1] = pos[2] = pos[3] = pos[4] = pos[5] = pos[6] = pos[7] = new Vector2(0,0);
            
        }

        /// <summary>
        /// Puts the player at the spawn for currentLevel and rebuilds the platforms, enemies and
        /// car. breakingBlocks and pickupObjects are emptied, but looseCoins is left as it is.
        /// </summary>
        private void SetUpSprites()
        {

            mySprite.Position = playerStartPositions[currentLevel];
        
            // Entries are nulled before Clear, which empties the list for the new level's objects.
            for (int i = 0; i < pickupObjects.Count; i++)
            {
                pickupObjects[i] = null;
            }
            pickupObjects.Clear();
            breakingBlocks.Clear();

            for (int i = 0; i < platforms.Count; i++)
            {
                platforms[i] = null;
            }
            platforms.Clear();

            //Add the Moving platforms
            foreach (int x in levels[currentLevel].PlatformLocs)
            {
                // Platform x is column * 48 and y is random in 150..449. For example, column 52
                // gives x = 2496.
                platforms.Add(new MovingPlatform(graphics, new Vector2((x * 48), rand.Next(300) + 150), new Vector2(3, 1)));
            }
            
            // A new array of fresh enemies each time, so enemies killed earlier come back after a
            // timeout or a new level.
            enemies = new Enemy[levels[currentLevel].EnemyLocs.Length];

                    for (int i = 0; i < enemies.Length; i++)
                    {
                        // Enemy looks and speeds depend on the world: levels 0-3, 4-7 and 8-11
                        // each cycle through three kinds by i % 3, so enemies 0, 3, 6 and so on
                        // share a kind. The desert kinds all get speed (2,1); most of the others
                        // get (1,1).
                        if (currentLevel <= 3)
                        {
                            switch (i % 3)
                            {

                                case 0: enemies[i] = new Enemy(graphics,
                                                   new int[,]{ {372, 374},
                                                            {368, 370}},
                                                   10, new Vector2(2,1),1); break;

                                case 1: enemies[i] = new Enemy(graphics,
                                                  new int[,]{ {337, 339},
                                                            {333, 335}},
                                                  10, new Vector2(2,1),1); break;

                                case 2: enemies[i] = new Enemy(graphics,
                                                   new int[,]{ {345, 347 },
                                                            { 341, 343}},
                                                   10,new Vector2(2,1),1); break;
                            }
                        }
                        else if (currentLevel <= 7)
                        {
                            switch (i % 3)
                            {

                                case 0: enemies[i] = new Enemy(graphics,
                                                   new int[,]{ {372, 374},
                                                            {368, 370}},
                                                   10,new Vector2(2,1),1); break;

                                case 1: enemies[i] = new Enemy(graphics,
                                                   new int[,]{ {335, 336},
                                                            {333, 334}},
                                                   10,new Vector2(1,1),1); break;

                                case 2: enemies[i] = new Enemy(graphics,
                                                 new int[,]{ {339, 340},
                                                            {337, 338}},
                                                 10,new Vector2(1,1),1); break;
                            }
                        }
                        else
                        {
                            switch (i % 3)
                            {

                                case 0: enemies[i] = new Enemy(graphics,
                                                   new int[,]{ {337, 338, 339, 340},
                                                            {333, 334, 335, 336}},
                                                   10,new Vector2(1, 1),1); break;

                                case 1: enemies[i] = new Enemy(graphics,
                                                   new int[,]{ {345, 346, 347, 348},
                                                            { 341, 342, 343, 344}},
                                                   10,new Vector2(1, 1),1); break;

                                case 2: enemies[i] = new Enemy(graphics,
                                                 new int[,]{ {372, 373, 374, 375},
                                                            {368, 369, 370, 371}},
                                                 10,new Vector2(1, 1),1); break;
                            }
                        }

                        // Converts the table cell to world pixels, 48 per tile.
                        enemies[i].Position = levels[currentLevel].EnemyLocs[i] * 48;
                        enemies[i].IsAlive = true;
                    }

                    // The car marking the exit is recreated on each call and placed at the
                    // endLevelRect x.
                    carSprite = new AnimatedSprite2D(graphics,
                                                new int[,]{{123,126,129}},
                                                 10,new Vector2(3,1),0);

                    carSprite.Position = new Vector2(9168, 528);

        }

        /// <summary>
        /// Unload your graphics content.
        /// </summary>
        protected override void UnloadContent()
        {
       
        }

        /// <summary>
        /// Allows the game component to update itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        public override void Update(GameTime gameTime)
        {
            if (!trialComplete)
            {
                // In trial mode, passing x = 9000 on level index 2 or later pushes the buy screen.
                // trialComplete prevents the push from repeating.
                if (Guide.IsTrialMode && mySprite.Position.X > 9000 && currentLevel >= 2)
                {
                    trialComplete = true;
                    OurGame.gameManager.PushState(OurGame.BuyScreenState.Value, OurGame.controllingPlayer);
                }
            }

            if (!gameOver)
            {
                // Lives below 0 ends the game. The lose status is recorded and the fading state is
                // pushed with a music fade, only once, because gameOver is then set.
                if (mySprite.Lives < 0)
                {
                    OurGame.GameOverState.EndGameStatus = (int)GameStatuses.Lose;
                    OurGame.FadingState.Volume = OurGame.musicVolume / 10.0f;
                    OurGame.FadingState.MusicFade = true;
                    GameManager.PushState(OurGame.FadingState.Value, OurGame.controllingPlayer);
                    gameOver = true;
                }
            }

            // After game over only the player's own update runs. StateChanged keeps this state
            // enabled under the fading state, so this branch keeps executing.
            if (gameOver)
            {
                mySprite.update();
                base.Update(gameTime);
                return;
            }

            PlayerIndex p;
            // Pauses when the controller is disconnected, Start or Enter is pressed, or the Guide
            // is showing. The ContainsState check stops a second paused state from being stacked.
            if (OurGame.input.GamePads[(int)OurGame.controllingPlayer].IsConnected == false
                || OurGame.input.WasPressed((PlayerIndex?)OurGame.controllingPlayer, Buttons.Start, Keys.Enter, out p)
                || Guide.IsVisible)
            {
                if (!GameManager.ContainsState(OurGame.PausedState.Value))
                {
                    GameManager.PushState(OurGame.PausedState.Value, PlayerIndexInControl);
                }
                
            }

            // TotalMilliseconds is a double, so these toggles fire only on Updates that land
            // exactly on a multiple of 5 or 50 ms.
            if (gameTime.TotalGameTime.TotalMilliseconds % 5 == 0)
            {
                gameFlashFast = !gameFlashFast;
            }
            if (gameTime.TotalGameTime.TotalMilliseconds % 50 == 0)
            {
                gameFlash = !gameFlash;
            }
            // Falling below y = 1000 costs a life and starts the 90-frame death with the ready
            // countdown armed.
            if (isDying == false && mySprite.Position.Y > 1000)
            {
                readyCounter = 240;
                OurGame.sound.Play("DieSound");
                mySprite.Lives -= 1;
                isDying = true;
                mySprite.AnimType = (int)AnimationType.Die;
                dieCounter = 90;

            }
            // During the death pause only the player updates against the game map. When dieCounter
            // hits 0 the player respawns if lives remain, and all layer offsets return to 0. The
            // already-armed readyCounter then runs the countdown on later frames.
            if (isDying)
            {

                if (dieCounter > 0)
                {
                    dieCounter -= 1;
                    if (dieCounter == 0)
                    {
                        isDying = false;
                        if (mySprite.Lives >= 0)
                        {
                            mySprite.Position = playerStartPositions[currentLevel];
                            ResetPlayer();
                        }

                            for (int i = 0; i < pos.Length; i++)
                        {
                            pos[i] = Vector2.Zero;
                        }
                        // desiredPosition picks up the reset origin of the game layer.
                        desiredPosition = pos[0];
                    }

                    
                }
                mySprite.update(myMaps[(int)LayerType.GameMap]);

                base.Update(gameTime);
                return;
            }

            // Skipped on the first Update because firstRun is still true. Each frame resumes
            // music, holds the idle pose and lowers readyCounter; when it reaches 0 the clock
            // resets to 180 seconds.
            if (firstRun == false && readyCounter > 0)
            {
                OurGame.sound.ResumeCategory("Music");
                mySprite.AnimType = (int)AnimationType.NoneRight;
                mySprite.update(gameTime);
                readyCounter -= 1;
                if (readyCounter == 0)
                {
                    gameTimer = 180;
                }
                cantKillZombieCounter = 8 * 60;
                base.Update(gameTime);
                return;
            }

            // Finishing level 11 raises currentLevel to 12. The status check keeps the win fade
            // from being pushed again on later frames.
            if (currentLevel > 11 && OurGame.GameOverState.EndGameStatus != (int)GameStatuses.Win)
            {
                OurGame.GameOverState.EndGameStatus = (int)GameStatuses.Win;

                OurGame.FadingState.Volume = OurGame.musicVolume / 10.0f;
                OurGame.FadingState.MusicFade = true;
                GameManager.PushState(OurGame.FadingState.Value, OurGame.controllingPlayer);
            }

            // Set once the level-complete particles run out. It loads the level that currentLevel
            // already points to, resets scrolling and the spawn, and arms a new countdown.
            if (loadLevel && currentLevel <= 11)
            {
                LoadWorldInformation(levels[currentLevel]);
    
                setMap();

                pos[0] = pos[1] = pos[2] = pos[3] = pos[4] = pos[5] = pos[6] = pos[7] = Vector2.Zero;
                mySprite.Position = playerStartPositions[currentLevel];
                levelComplete = false;
                loadLevel = false;
                readyCounter = 240;
                textScale = 0;
            }

            needsMoreParts = false;

            // The level-complete effect replaces gameplay until loadLevel is set. Music pauses,
            // FinishLevel plays, and the current particle drifts by its velocity.
            if (levelComplete)
            {
                OurGame.sound.PauseCategory("Music");
                if (part != null)
                {
                    if (OurGame.sound.IsPlaying("FinishLevel") == false)
                    {
                        OurGame.sound.Play("FinishLevel");
                    }
                    part.Position += part.Velocity;
                    part.update();

                }
                // Uses the millisecond part of total time, so on Updates where it is a multiple of
                // 25 a new particle replaces the previous one with a random velocity of -10..9 per
                // axis, and parts drops by one. When parts reaches 0 the next level is flagged to
                // load and the last particle is moved to (2000, 2000). A level finished with 5
                // parts ends after 5 spawns.
                if (gameTime.TotalGameTime.Milliseconds % 25 == 0)
                {
                    part = new Sprite2D(graphics, new Vector2(1, 1));
                    part.Velocity = new Vector2(rand.Next(20) - 10, rand.Next(20) - 10);
                    part.Position = mySprite.Position;
                    // Chooses texture coordinate 392 or 396 at random.
                    part.setVertexTextureCoords(392 + rand.Next(2) * 4);
                    parts--;
                    if (parts <= 0)
                    {
                        loadLevel = true;
                        part.Position = Vector2.One * 2000;
                        OurGame.sound.Stop("FinishLevel");
                    }
                    part.update();
                }
                // Blur steps down every 100 ms of total time: 10 → 9 → … → 1, each step using the
                // new count. When it reaches 0, the kernel is recomputed with 1 and the count is
                // set to 2. From then on it alternates 1 and 0 with the same kernel.
                if ((int)gameTime.TotalGameTime.TotalMilliseconds % (25*4) == 0)
                {
                    blurCount--;
                    if (blurCount >= 1)
                    {

                        gaussianBlur.ComputeKernel(10,blurCount);
                        gaussianBlur.ComputeOffsets(GraphicsDevice.Viewport.Width, GraphicsDevice.Viewport.Height);
                    }
                    else
                    {
                        gaussianBlur.ComputeKernel(10, 1);
                        blurCount = 2;
                        gaussianBlur.ComputeOffsets(GraphicsDevice.Viewport.Width, GraphicsDevice.Viewport.Height);
                        if (blurCount < 0)
                        {
                            blurCount = 10;
                        }
                    }
                }

                base.Update(gameTime);
                return;

            }

            // The x > 1000 check stops the exit from triggering near the level start. Without
            // enough parts, the overlap only raises the needs-more-parts prompt.
            if (!levelComplete && mySprite.BoundingRectangle.Intersects(endLevelRect) && mySprite.Position.X > 1000)
            {
                if (parts >= levels[currentLevel].NumParts)
                {
                    OurGame.sound.Play("FinishLevel");
                    levelComplete = true;
                    // currentLevel advances here, before the new map is loaded. Draw and the load
                    // branch read it as the next level.
                    currentLevel++;
                    // An extra life is given when the new index is 4 or 8, that is after finishing
                    // levels 3 and 7. Index 12 fails the <= 11 test.
                    if (currentLevel <= 11 && 
                        (currentLevel % 4) == 0)
                    {
                        mySprite.Lives +=1;
                        extraLifeCounter = 5 * 60;
                    }
                    blurCount = 10;
                    // Saves the gear count so Draw can show the bonus while it converts gears to
                    // score.
                    maxCoins = gears;

                }
                else
                {
                    needsMoreParts = true;
                }
            }
            
            //Check for screen transition
            if (screenTransitioning )
            {
                // Offsets snap to exactly 0 once pos[0] is within 10, so the 10-pixel steps cannot
                // overshoot past the origin.
                if (Vector2.Distance(Vector2.Zero, pos[0]) <= 10)
                {
                    for (int i = 0; i < pos.Length; i++)
                    {
                        pos[i] = Vector2.Zero;
                    }
                    screenTransitioning = false;
                }
                else
                {
                    for (int i = 0; i < pos.Length; i++)
                    {
                        if (pos[i].X < 0)
                        {
                            pos[i] += 10 * Vector2.UnitX;
                        }
                        else if (pos[i].X > 0)
                        {
                            pos[i] -= 10 * Vector2.UnitX;
                        }
                    }
                }

                base.Update(gameTime);
                return;
            }

            // Keeps the world's song playing; SetLevelMusic does nothing if it already is.
            SetLevelMusic();

            carSprite.update(gameTime);

            HandleXboxInput();

            // Elapsed time is in milliseconds and the clock is in seconds, so a 16 ms frame
            // removes 0.016.
            gameTimer -= (float)gameTime.ElapsedGameTime.TotalMilliseconds / 1000f;

            if (isDying)
            {
                mySprite.AnimType = (int)AnimationType.Die;
            }

            // The player update receives the game and coin layers plus the block and pickup lists,
            // and Ratchet1 plays when it returns true.
            if (mySprite.update(gameTime,myMaps[(int)LayerType.GameMap], myMaps[(int)LayerType.CoinMap], breakingBlocks, pickupObjects))
            {
                OurGame.sound.Play("Ratchet1");
            }

            // A platform counts as stood on when the player's top is above the platform's top. The
            // player is then snapped 43 pixels above it, given the platform's vertical speed and
            // has gravity turned off. Any other overlap reverses both velocity components.
            onPlatform = false;
            foreach (MovingPlatform platform in platforms)
            {
                if (mySprite.BoundingRectangle.Intersects(platform.BoundingRectangle))
                {
                    if (mySprite.BoundingRectangle.Top < platform.BoundingRectangle.Top)
                    {
                        onPlatform = true;
                        mySprite.VelocityY = platform.VelocityY;
                        mySprite.PositionY = platform.PositionY - 43;
                        mySprite.Gravity = 0;
                    }
                    else
                    {
                        mySprite.Velocity = -mySprite.Velocity;
                    }
                }
                else
                {
                    mySprite.Gravity = 1;
                }
            }

            // The guard avoids a modulo by zero on levels with no enemies.
            if (enemies.Length > 0)
                enemyToUpdate = (enemyToUpdate + 1) % enemies.Length;
            for (int i = 0; i < enemies.Length; i++)
            {
                tempEnemy = enemies[i];
                if (tempEnemy.IsAlive)
                {

                    // Enemies inside cameraRect always update. Off-camera ones update only when
                    // they are enemyToUpdate or half the array away from it. With 8 enemies and
                    // enemyToUpdate = 3, that is enemies 3 and 7.
                    if (!((i == enemyToUpdate || (i + enemies.Length / 2) % enemies.Length == enemyToUpdate)
                        || tempEnemy.BoundingRectangle.Intersects(cameraRect)))
                    {
                        continue;
                    }
                    // Enemies overlapping each other push apart. A falling enemy gets -20 added to
                    // its vertical speed. Otherwise Velocity * (-1, 0) gives (-vx, 0), reversing
                    // it horizontally and zeroing vertical speed.
                    foreach (Enemy e in enemies)
                    {
                        if (e.IsAlive && !tempEnemy.Equals(e))
                        {
                            if (tempEnemy.BoundingRectangle.Intersects(e.BoundingRectangle))
                            {
                                if (tempEnemy.Velocity.Y > 0)
                                {
                                    tempEnemy.Velocity += -20 * Vector2.UnitY;
                                }
                                else
                                {
                                    tempEnemy.Velocity = tempEnemy.Velocity * -Vector2.UnitX;
                                }
                            }
                        }
                    }
                    tempEnemy.update(gameTime,myMaps[(int)LayerType.GameMap], myMaps[(int)LayerType.CoinMap], breakingBlocks, pickupObjects);
                }

            }
            foreach (MovingPlatform platform in platforms)
            {
                platform.update();
            }
            // Enemy contact runs before tile hazards. The isDying check in CheckForBlockCollision
            // keeps a hazard touched on the same frame from taking a second life.
            CheckForEnemyCollision();
            CheckForBlockCollision();
            UpdatePickupObjects();

            //Update the Coin Maps Building chunks and coins.
            myMaps[(int)LayerType.CoinMap].updateAnimatedTiles();

            // A breaking block leaves the list once its first piece falls past y = 750. The entry
            // is nulled and Remove drops that null entry; i is stepped back so the element shifted
            // into slot i is not skipped.
            for (int i = 0; i < breakingBlocks.Count; i++)
            {
                if (breakingBlocks[i].Blocks[0].Position.Y > 750)
                {
                    breakingBlocks[i] = null;
                    breakingBlocks.Remove(breakingBlocks[i]);
                    i--;
                }
                else
                {
                    breakingBlocks[i].update();
                }
            }

            // Dropped gears can be picked up only once a group's CoinTimer is 30 or less, and the
            // group is dropped when the timer goes negative. Each pickup removes the coin and
            // steps j back, as the block loop does.
            for (int i = 0; i < looseCoins.Count; i++)
            {
                looseCoins[i].update(gameTime,myMaps[(int)LayerType.GameMap]);
                for (int j = 0; j < looseCoins[i].Coins.Count; j++)
                {
                    if (looseCoins[i].CoinTimer <= 30)
                    {
                        if (mySprite.BoundingRectangle.Intersects(looseCoins[i].Coins[j].BoundingRectangle))
                        {
                            gears += 1;

                            looseCoins[i].Coins[j] = null;
                            looseCoins[i].Coins.Remove(looseCoins[i].Coins[j]);
                            j -= 1;
                            OurGame.sound.Play("CoinSound");
                        }
                    }
                }
                if (looseCoins[i].CoinTimer < 0)
                {
                    looseCoins[i] = null;
                    looseCoins.Remove(looseCoins[i]);
                    i -= 1;
                }
                
            }

            carSprite.update(gameTime);
            
            firstRun = false;
            if (invincibleCounter > 0)
            {
                invincibleCounter--;
            }

            // Moves the culling window with the game layer: at pos[0].X = -2000 it starts at world
            // x 2000.
            cameraRect.X = (int)-pos[0].X;

            #region PartsAndGears
            

            // Running out of time costs a life and reloads the level from its file, so collected
            // gears, blocks and pickups return. Gears and parts go back to 0.
            if (isDying == false && gameTimer < 0)
            {
                readyCounter = 240;
                gameTimer = 0;
                OurGame.sound.Play("DieSound");
                mySprite.Lives -= 1;
                isDying = true;
                dieCounter = 90;
                gears = 0;
                parts = 0;
                LoadMap("Content\\Maps\\" + levels[currentLevel].MapData);
                setMap();
                SetUpSprites();
                
            }

            #endregion

            base.Update(gameTime);
        }

        /// <summary>
        /// Restarts the music only when the song for the current world is not already playing.
        /// Level indices 4-7 (ice) use iceSong and 8 and up (jungle) use jungleSong.
        /// </summary>
        private void SetLevelMusic()
        {
            if (currentLevel <= 3)
            {
                if (OurGame.sound.IsPlaying(OurGame.desertSong) == false)
                {
                    // StopAll clears whatever is playing before the world's song starts.
                    OurGame.sound.StopAll();
                    OurGame.sound.Play(OurGame.desertSong);
                }
            }
            else if (currentLevel <= 7)
            {
                if (OurGame.sound.IsPlaying(OurGame.iceSong) == false)
                {
                    OurGame.sound.StopAll();
                    OurGame.sound.Play(OurGame.iceSong);
                }
            }
            else if (OurGame.sound.IsPlaying(OurGame.jungleSong) == false)
            {
                OurGame.sound.StopAll();
                OurGame.sound.Play(OurGame.jungleSong);
            }
        }

        /// <summary>
        /// Rebuilds closeRects from game-map tiles whose X is greater than the player's x minus
        /// 400, including everything ahead. With the player at x = 1000, tiles with X &gt; 600 are
        /// kept.
        /// </summary>
        public void UpdateCloseRects()
        {
            closeRects.Clear();
            foreach (TileRectangle t in myMaps[(int)LayerType.GameMap].BoundingRectangles)
            {
                if (mySprite.Position.X - t.BoundingRectangle.X < leftMax)
                {
                    closeRects.Add(t.BoundingRectangle);
                }
            }
        }

        /// <summary>
        /// Keyboard counterpart of HandleXboxInput. It reads Space, Left and Right and follows the
        /// same movement and scrolling rules.
        /// </summary>
        private void HandleWindowsInput()
        {

            // Check if Player isJumping
            isJumping = Math.Abs(mySprite.Velocity.Y) > 0;


            // Jump
            if (mySprite.Velocity.Y == 0 || onPlatform)
            {
                if (OurGame.input.KeyboardState.WasKeyPressed(Keys.Space))
                {
                    if (mySprite.Direction == FacingDirection.Left)
                    {
                        mySprite.AnimType = (int)AnimationType.JumpLeft;
                    }
                    else
                    {
                        mySprite.AnimType = (int)AnimationType.JumpRight;
                    }
                    mySprite.Velocity += new Vector2(0, -20);
                }
            }
            if (OurGame.input.KeyboardState.IsKeyDown(Keys.Right) )
            {
                mySprite.Direction = FacingDirection.Right;
                if (mySprite.Velocity.Y == 0)
                {
                    mySprite.AnimType = (int)AnimationType.RunRight;
                }
                // Below rightMax the player simply runs. Past it the player still moves at 5, and
                // the layers shift left at per-layer speeds: 5 for layers 0-1, 2 for 2-3, 1 for
                // 4-5 and 0.5 for 6-7. This stops once pos[0].X reaches -8200, after 1640 frames
                // from 0.
                if ((pos[0] + mySprite.Position).X < rightMax)
                {
                    mySprite.Velocity = new Vector2(5, mySprite.Velocity.Y);
                    mySprite.Drag = 1.0f;
                }
                else
                {

                    mySprite.Velocity = new Vector2(5, mySprite.Velocity.Y);

                    if (pos[0].X > -8200)
                    {
                        pos[7] -= .5f * Vector2.UnitX;
                        pos[6] -= .5f * Vector2.UnitX;
                        pos[5] -= Vector2.UnitX;
                        pos[4] -= Vector2.UnitX;
                        pos[3] -= 2 * Vector2.UnitX;
                        pos[2] -= 2 * Vector2.UnitX;
                        pos[1] -= 5 * Vector2.UnitX;
                        pos[0] -= 5 * Vector2.UnitX;
                    }
                }
            }
            else if (OurGame.input.KeyboardState.IsKeyDown(Keys.Left))
            {
                mySprite.Direction = FacingDirection.Left;
                if (mySprite.Velocity.Y == 0)
                {
                    mySprite.AnimType = (int)AnimationType.RunLeft;
                }
                // Mirror of the right-hand case: the layers shift back right only while pos[0].X
                // is below 0, so the view never scrolls left of the level start.
                if ((mySprite.Position + pos[0]).X > leftMax)
                {
                    mySprite.Velocity = new Vector2(-5, mySprite.Velocity.Y);
                    mySprite.Drag = 1.0f;
                }
                else
                {
                    mySprite.Velocity = new Vector2(-5, mySprite.Velocity.Y);

                    if (pos[0].X < 0)
                    {
                        pos[7] += .5f * Vector2.UnitX;
                        pos[6] += .5f * Vector2.UnitX;
                        pos[5] += Vector2.UnitX;
                        pos[4] += Vector2.UnitX;
                        pos[3] += 2 * Vector2.UnitX;
                        pos[2] += 2 * Vector2.UnitX;
                        pos[1] += 5 * Vector2.UnitX;
                        pos[0] += 5 * Vector2.UnitX;
                        
                    }
                }
            }
            else
            {

                mySprite.Velocity = new Vector2(0, mySprite.Velocity.Y);
                if (mySprite.Direction == FacingDirection.Left)
                {
                    mySprite.AnimType = (int)AnimationType.NoneLeft;
                }
                if (mySprite.Direction == FacingDirection.Right)
                {
                    mySprite.AnimType = (int)AnimationType.NoneRight;
                }
            }
            // Any vertical motion off a platform forces the jump animation and holds it on frame
            // 0.
            if (mySprite.Velocity.Y != 0 && !onPlatform)
            {
                if (mySprite.Direction == FacingDirection.Left)
                {
                    mySprite.AnimType = (int)AnimationType.JumpLeft;
                }
                else
                {
                    mySprite.AnimType = (int)AnimationType.JumpRight;
                }
                mySprite.CurrentFrame = 0;
            }
        }

        /// <summary>
        /// Reads the controlling player's A button, with Space as the keyboard alternative, for
        /// jumps. Running uses the D-pad or the left stick pushed beyond 0.25.
        /// </summary>
        private void HandleXboxInput()
        {
            // Jump
            if (mySprite.Velocity.Y == 0 || onPlatform)
            {
                PlayerIndex p;
                if (OurGame.input.WasPressed(OurGame.controllingPlayer, Buttons.A, Keys.Space, out p))
                {
                    if (mySprite.Direction == FacingDirection.Left)
                    {
                        mySprite.AnimType = (int)AnimationType.JumpLeft;
                    }
                    else
                    {
                        mySprite.AnimType = (int)AnimationType.JumpRight;
                    }
                    mySprite.Velocity += Vector2.UnitY * -20;
                }
            }
            // Stick readings within ±0.25 fall through to the idle branch, which zeroes horizontal
            // speed.
            if (OurGame.input.GamePads[(int)OurGame.controllingPlayer].IsButtonDown(Buttons.DPadRight)
                || OurGame.input.GamePads[(int)OurGame.controllingPlayer].ThumbSticks.Left.X > .25f)
            {
                mySprite.Direction = FacingDirection.Right;
                if (mySprite.Velocity.Y == 0)
                {
                    mySprite.AnimType = (int)AnimationType.RunRight;
                }
                if ((pos[0] + mySprite.Position).X < rightMax)
                {
                    mySprite.Velocity = new Vector2(5, mySprite.Velocity.Y);
                    mySprite.Drag = 1.0f;
                }
                else
                {
                    mySprite.Velocity = new Vector2(5, mySprite.Velocity.Y);

                    if (pos[0].X > -8200)
                    {
                        pos[7] -= .5f * Vector2.UnitX;
                        pos[6] -= .5f * Vector2.UnitX;
                        pos[5] -= Vector2.UnitX;
                        pos[4] -= Vector2.UnitX;
                        pos[3] -= 2 * Vector2.UnitX;
                        pos[2] -= 2 * Vector2.UnitX;
                        pos[1] -= 5 * Vector2.UnitX;
                        pos[0] -= 5 * Vector2.UnitX;
                    }
                }
            }
            else if (OurGame.input.GamePads[(int)OurGame.controllingPlayer].IsButtonDown(Buttons.DPadLeft)
                || OurGame.input.GamePads[(int)OurGame.controllingPlayer].ThumbSticks.Left.X < -.25f)
            {
                
                mySprite.Direction = FacingDirection.Left;
                if (mySprite.Velocity.Y == 0)
                {
                    mySprite.AnimType = (int)AnimationType.RunLeft;
                }
                if ((mySprite.Position + pos[0]).X > leftMax)
                {
                    mySprite.Velocity = new Vector2(-5, mySprite.Velocity.Y);

                    mySprite.Drag = 1.0f;
                }
                else
                {
                    mySprite.Velocity = new Vector2(-5, mySprite.Velocity.Y);
                    if (pos[0].X < 0)
                    {
                        pos[7] += .5f * Vector2.UnitX;
                        pos[6] += .5f * Vector2.UnitX;
                        pos[5] += Vector2.UnitX;
                        pos[4] += Vector2.UnitX;
                        pos[3] += 2 * Vector2.UnitX;
                        pos[2] += 2 * Vector2.UnitX;
                        pos[1] += 5 * Vector2.UnitX;
                        pos[0] += 5 * Vector2.UnitX;
                    }
                }
            }
            else
            {

                mySprite.Velocity = new Vector2(0, mySprite.Velocity.Y);
                if (mySprite.Direction == FacingDirection.Left)
                {
                    mySprite.AnimType = (int)AnimationType.NoneLeft;
                }
                if (mySprite.Direction == FacingDirection.Right)
                {
                    mySprite.AnimType = (int)AnimationType.NoneRight;
                }
            }
            if (mySprite.Velocity.Y != 0 && !onPlatform)
            {
                if (mySprite.Direction == FacingDirection.Left)
                {
                    mySprite.AnimType = (int)AnimationType.JumpLeft;
                }
                else
                {
                    mySprite.AnimType = (int)AnimationType.JumpRight;
                }
                mySprite.CurrentFrame = 0;
            }
        }

        /// <summary>
        /// Returns true at the first game-map tile rectangle that the given rectangle overlaps, and
        /// false when none do.
        /// </summary>
        public bool backgroundCollisionTest(Rectangle spriteRect)
        {
            foreach (TileRectangle t in myMaps[(int)LayerType.GameMap].BoundingRectangles)
            {
        
                if (spriteRect.Intersects(t.BoundingRectangle))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Resolves contact between the player and live enemies and returns false in all cases.
        /// </summary>
        public bool CheckForEnemyCollision()
        {
            
               
                for (int i = 0; i < enemies.Length; i++)
                {
                    if (enemies[i].IsAlive)
                    {
                        if (enemies[i].BoundingRectangle.Intersects(mySprite.BoundingRectangle))
                        {
                            // Stomping works only before level 8, only while moving vertically,
                            // and only without invincibility. The first hit makes an enemy mad and
                            // sends it back at 1.5 times its speed; the second kills it for 100
                            // points. Either way the player bounces with vertical speed -10.
                            if (currentLevel < 8 && invincibleCounter <= 0 && mySprite.Velocity.Y != 0)
                            {
                                if (enemies[i].IsMad)
                                {
                                    score += 100;
                                    enemies[i].IsAlive = false;
                                }
                                else
                                {


                                    enemies[i].IsMad = true;
                                    enemies[i].VelocityX *= -1.5f;

                                }
                                mySprite.Velocity = new Vector2(mySprite.Velocity.X, -10);
                                OurGame.sound.Play("EnemySmash");
                            }
                            else if (gears <= 0 && invincibleCounter <= 0)
                            {
                                readyCounter = 240;
                                OurGame.sound.Play("DieSound");
                                mySprite.Lives -= 1;
                                mySprite.VelocityY -= 10;
                                mySprite.VelocityX = 0;
                                isDying = true;
                                mySprite.AnimType = (int)AnimationType.Die;
                                dieCounter = 90;
                                break;
                            }
                            else{
                                // With gears, contact drops them as a BouncingCoin of min(gears /
                                // 10, 5) coins and grants 120 frames of invincibility. 37 gears
                                // give 3 coins and 120 gears give 5. The rest of the gears are
                                // lost.
                                if (invincibleCounter <= 0)
                                {
                                    OurGame.sound.Play("Grunt");
                                    looseCoins.Add(new BouncingCoin(mySprite.Position, Math.Min(gears / 10, 5), graphics));
                                    gears = 0;
                                    invincibleCounter = 120;
                                    mySprite.Velocity += -5 * Vector2.UnitY;
                                    break;
                                }
                            }

                        }
                    }
                }
            
            return false;
        }

        /// <summary>
        /// Handles coin-layer tiles under the player. 377 adds 1 gear, 381 adds 5 gears and 357
        /// adds 10 seconds; any other overlapped tile costs a life. Returns false in all cases.
        /// </summary>
        public bool CheckForBlockCollision()
        {
            bool foundCoin = false;
            foreach (TileRectangle t in myMaps[(int)LayerType.CoinMap].BoundingRectangles)
            {
                if (t.BoundingRectangle.Intersects(mySprite.BoundingRectangle))
                {

                    switch (t.BlockType)
                    {
                        case 377:
                            gears += 1;
                            OurGame.sound.Play("CoinSound");

                            lastColl = t.Location;
                            // Clearing the cell removes the item from the map; BuildChunk below
                            // rebuilds the layer's geometry.
                            myMaps[(int)LayerType.CoinMap].Map[(int)t.Location.Y, (int)t.Location.X] = 0;
                            foundCoin = true;                           
                            break;
                        case 381:
                            gears += 5;
                            OurGame.sound.Play("CoinSound");

                            lastColl = t.Location;
                            myMaps[(int)LayerType.CoinMap].Map[(int)t.Location.Y, (int)t.Location.X] = 0;
                            foundCoin = true;                           
                            break;
                        case 357:
                            gameTimer += 10;
                            lastColl = t.Location;
                            myMaps[(int)LayerType.CoinMap].Map[(int)t.Location.Y, (int)t.Location.X] = 0;
                            foundCoin = true;                           
                            break;
                        default:
                            // One life a frame: a second hazard tile, or one touched on the frame
                            // an enemy already took a life, costs nothing more.
                            if (isDying)
                            {
                                break;
                            }
                            readyCounter = 240;
                            OurGame.sound.Play("DieSound");
                            mySprite.Lives -= 1;
                            mySprite.VelocityY -= 10;
                            mySprite.VelocityX = 0;
                            isDying = true;
                            dieCounter = 90;
                            break;
                    }

                    
                    
                    // At most one item is collected per call, since the loop stops after the first
                    // one.
                    if (foundCoin)
                    {
                        break;
                    }
                    
                }
            }
            if (foundCoin)
            {
                myMaps[(int)LayerType.CoinMap].BuildChunk();
            }
            return false;
        }

        /// <summary>
        /// Updates each pickup against the game map, and on contact with the player adds a part,
        /// removes the pickup and steps the index back.
        /// </summary>
        public void UpdatePickupObjects()
        {
            for (int i = 0; i < pickupObjects.Count; i++)
            {
                pickupObjects[i].update(myMaps[(int)LayerType.GameMap]);
                if (mySprite.BoundingRectangle.Intersects(pickupObjects[i].BoundingRectangle))
                {
                    OurGame.sound.Play("Bonus");
                    parts += 1;

                    pickupObjects[i] = null;
                    pickupObjects.Remove(pickupObjects[i]);
                    i -= 1;
                }
            }

        }

        /// <summary>
        /// Lets the game component draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        public override void Draw(GameTime gameTime)
        {
            // A fresh Random on each Draw supplies the shake of the level-complete banner.
            Random r = new Random();

            // Clear the screen
            GraphicsDevice.Clear(Color.BurlyWood);

            Texture2D temp;

            // Once blurCount drops below 9 after a level is finished, the scene goes through
            // blurTarget and the Gaussian blur before reaching the back buffer. Otherwise it is
            // drawn straight to the back buffer. The player, car and particle are drawn
            // afterwards, so they stay sharp.
            if (levelComplete && blurCount < 9)
            {
                // Draw the scene into the blur render target.
                GraphicsDevice.SetRenderTarget(blurTarget);
                // Clear the render target to a transparent color.
                GraphicsDevice.Clear(Color.Transparent);
                // Now, draw the scene into the render target.
                RenderToTarget(gameTime);
                // Release the GraphicsDevice's render target. This resolves the render target,
                // after which the render target texture may be used.
                GraphicsDevice.SetRenderTarget(null);
                // Clear the back buffer to a transparent color.
                GraphicsDevice.Clear(Color.Transparent);
                // Perform the blur pass.
                temp = gaussianBlur.PerformGaussianBlur(blurTarget, renderTarget1, renderTarget2, spriteBatch);
                // Draw the blurred scene.
                spriteBatch.Begin();
                spriteBatch.Draw(temp, Vector2.Zero, Color.White);
                spriteBatch.End();
            }
            else
            {
                RenderToTarget(gameTime);
            }

            Matrix transform;
            // While invincible, the player is drawn only when gameFlashFast is set, which makes it
            // blink.
            if (invincibleCounter > 0)
            {
                if (gameFlashFast)
                {
                    effect.Projection = Projection;
                    effect.View = View;
                    
                    transform = Matrix.Identity * Matrix.CreateTranslation(pos[0].X, pos[0].Y, 0f);
                    effect.World = transform;
                    effect.CurrentTechnique.Passes[0].Apply();

                    graphics.GraphicsDevice.SetVertexBuffer(mySprite.VertexBuffer);
                    graphics.GraphicsDevice.Indices = mySprite.IndexBuffer;
                    if (mySprite.VertexBuffer != null)
                    {
                        graphics.GraphicsDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, mySprite.VertexBuffer.VertexCount, 0, mySprite.IndexBuffer.IndexCount / 3);
                    }
                   
                }

            }
            else if (invincibleCounter <= 0)
            {
                effect.Projection = Projection;
                effect.View = View;
                
                transform = Matrix.Identity * Matrix.CreateTranslation(pos[0].X, pos[0].Y, 0f);
                effect.World = transform;
                effect.CurrentTechnique.Passes[0].Apply();

                graphics.GraphicsDevice.SetVertexBuffer(mySprite.VertexBuffer);
                graphics.GraphicsDevice.Indices = mySprite.IndexBuffer;
                if (mySprite.VertexBuffer != null)
                {
                    graphics.GraphicsDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, mySprite.VertexBuffer.VertexCount, 0, mySprite.IndexBuffer.IndexCount / 3);
                }
                
            }
            // The car and the particle reuse effect.World as it was last set. Both player branches
            // and the last tile pass leave it at the pos[0] translation, so they scroll with the
            // game layer. Drawing errors are written to the console rather than thrown.
            try
            {
                effect.CurrentTechnique.Passes[0].Apply();

                graphics.GraphicsDevice.SetVertexBuffer(carSprite.VertexBuffer);
                graphics.GraphicsDevice.Indices = carSprite.IndexBuffer;
                if (carSprite.VertexBuffer != null)
                {
                    graphics.GraphicsDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, carSprite.VertexBuffer.VertexCount, 0, carSprite.IndexBuffer.IndexCount / 3);
                }
                if (part != null)
                {
                    effect.CurrentTechnique.Passes[0].Apply();

                    graphics.GraphicsDevice.SetVertexBuffer(part.VertexBuffer);
                    graphics.GraphicsDevice.Indices = part.IndexBuffer;
                    if (part.VertexBuffer != null)
                    {
                        graphics.GraphicsDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, part.VertexBuffer.VertexCount, 0, part.IndexBuffer.IndexCount / 3);
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Holy Crap it crashed!  " + e.ToString());
            }

            
            spriteBatch.Begin();
            DrawCrazyText(ref OurGame.gameFont, "SCORE: " + score, new Vector2(150, 85), 2, Color.White);


            DrawCrazyText(ref OurGame.gameFont, "Lives: ", new Vector2(150, 125), 2, Color.White);
            // One head icon per remaining life, 40 pixels apart from x = 260; none are drawn at 0
            // or fewer.
            for (int i = 0; i < mySprite.Lives; i++)
            {
                OurGame.SpriteBatch.Draw(headImage, new Vector2(260 + (i*40), 130), Color.White);
            }

            DrawCrazyText(ref OurGame.gameFont, "Gears: " + gears, new Vector2(900, 85), 2, Color.White);
            DrawCrazyText(ref OurGame.gameFont, "Parts: " + parts, new Vector2(900, 125), 2, Color.White);

            // The <= 11 check keeps levels[currentLevel] in range after the last level, when
            // currentLevel is 12.
            if (currentLevel <= 11 && (levels[currentLevel].NumParts - parts) > 0)
            {
                DrawCrazyText(ref OurGame.gameFont, "Parts Needed: " + (levels[currentLevel].NumParts - parts), new Vector2(510, 600), 2, Color.White);
            }
          
            
                float time = gameTimer;
                string timeString = OurGame.toMinSec(time);
                // Half the measured width is subtracted from the centre x, so the time is centred
                // on screen.
                int widthOfTime = (int)(OurGame.medGameFont.MeasureString(timeString).X / 2);
            
                // Under 30 seconds the time blinks between white and yellow.
                if (time < 30 && gameFlashFast)
                {
                    DrawCrazyText(ref OurGame.medGameFont, timeString, new Vector2(screenCenter.X - widthOfTime, 85), 2, Color.White);
                }
                else
                {
                    DrawCrazyText(ref OurGame.medGameFont, timeString, new Vector2(screenCenter.X - widthOfTime, 85), 2, Color.Yellow);
                }

                //Check if player needs more parts
                if (needsMoreParts && gameFlash)
                {
                    string t;
                    if (levels[currentLevel].NumParts - parts == 1)
                    {
                        t = "You need " + (levels[currentLevel].NumParts - parts) + " more part.";
                    }
                    else
                    {
                        t = "You need " + (levels[currentLevel].NumParts - parts) + " more parts.";
                    }
                    int offset = (int)(OurGame.gameFont.MeasureString(t).X / 2);
                    DrawCrazyText(ref OurGame.gameFont, t, new Vector2(screenCenter.X - offset, 500), 2, Color.Yellow);
                }

                // Shown for every finished level except the last, after which currentLevel equals
                // levels.Length (12).
                if (levelComplete && currentLevel != levels.Length)
                {
                    // The banner grows by 0.1 on Draw calls whose total milliseconds are a
                    // multiple of 3, and is capped at full size.
                    if ((int)gameTime.TotalGameTime.TotalMilliseconds % 3 == 0)
                    {
                        textScale += .1f;
                    }
                    if (textScale > 1)
                    {
                        textScale = 1;
                    }
                    textureOffset.X = levelCompleteTexture.Width / 2;
                    textureOffset.Y = levelCompleteTexture.Height / 2;

                    // Shakes the banner by -4..3 pixels on each axis on every Draw.
                    Vector2 rattleUp = new Vector2(r.Next(8) - 4, r.Next(8) - 4);

                    spriteBatch.Draw(levelCompleteTexture, screenCenter+rattleUp,
                                        null, Color.White, 0,
                                        textureOffset, textScale,
                                        SpriteEffects.None, 0);

                    // Converts one gear to 50 points per Draw, playing a coin sound whenever the
                    // remaining count is a multiple of 5. With 12 gears, the bonus reaches 600
                    // after 12 Draws.
                    if (gears > 0)
                    {
                        score += 50;
                        gears -= 1;
                        if (gears % 5 == 0)
                        {
                            OurGame.sound.Play("CoinSound");
                        }
                    }
                    //Gears
                    string gearText = "Gear Bonus: ";
                    string gearNumText = "Gear Bonus: " + ((maxCoins - gears)*50);


                    // gearNumWidth is the width of the label alone, used to place the number right
                    // after it. gearTextWidth centres the label and number together.
                    int gearNumWidth = (int)OurGame.gameFont.MeasureString(gearText).X;
                    int gearTextWidth = (int)(OurGame.gameFont.MeasureString(gearNumText).X / 2);
                    Vector2 gearPos = new Vector2(screenCenter.X - gearTextWidth, 500);

                    DrawCrazyText(ref OurGame.gameFont, gearText, gearPos, 2, Color.Red);

                    if (gameFlashFast)
                    {
                        DrawCrazyText(ref OurGame.gameFont, "" + ((maxCoins - gears) * 50), gearPos + new Vector2(gearNumWidth, 0), 2, Color.Red);
                    }
                    else
                    {
                        DrawCrazyText(ref OurGame.gameFont, "" + ((maxCoins - gears) * 50), gearPos + new Vector2(gearNumWidth, 0), 2, Color.White);
                    }
                    if (extraLifeCounter > 0)
                    {
                        extraLifeCounter--;
                        gearNumText = "World Complete!  Extra Life Earned";

                        gearTextWidth = (int)(OurGame.gameFont.MeasureString(gearNumText).X / 2);
                        gearPos = new Vector2(screenCenter.X - gearTextWidth, 550);

                        if (gameFlashFast)
                        {
                            DrawCrazyText(ref OurGame.gameFont, gearNumText, gearPos, 2, Color.Red);
                        }
                        else
                        {
                            DrawCrazyText(ref OurGame.gameFont, gearNumText, gearPos, 2, Color.Yellow);
                        }
                    }

                }
                // Levels 8 and up are the ones on which CheckForEnemyCollision never lets enemies
                // be stomped, which this warning announces.
                if (currentLevel >= 8)
                {
                    if (cantKillZombieCounter > 0)
                    {
                        cantKillZombieCounter--;
                    }
                    if (cantKillZombieCounter <= 5 * 60 && cantKillZombieCounter > 0 && !levelComplete)
                    {
                        string t2 = "WARNING:  Zombies cannot be damaged!!!";
                        int o2 = (int)(OurGame.gameFont.MeasureString(t2).X / 2);

                        if (gameFlashFast)
                        {
                            DrawCrazyText(ref OurGame.gameFont, t2, new Vector2(screenCenter.X - o2, 250), 2, Color.Red);
                        }
                        else
                        {
                            DrawCrazyText(ref OurGame.gameFont, t2, new Vector2(screenCenter.X - o2, 250), 2, Color.Yellow);
                        }
                        
                    }
                }
                //Draw the "Get Ready Screen"
                //Draw the Countdown
                if (readyCounter > 0 || screenTransitioning)
                {
                    if (isDying == false)
                    {
                        textureOffset.X = getReadyTexture.Width / 2;
                        textureOffset.Y = getReadyTexture.Height / 2 + 100;

                        if (mySprite.Lives >= 0)
                        {

                            spriteBatch.Draw(getReadyTexture, screenCenter - textureOffset, Color.White);

                            if (readyCounter / 60 >= 1)
                            {
                                // The scale is readyCounter % 60 / 60, so each digit shrinks from
                                // nearly full size toward 0 over its second.
                                DrawCrazyZoomingText(ref OurGame.bigGameFont, "" + readyCounter / 60, new Vector2(640, 425), 4, ((float)(readyCounter % 60) / 60));
                            }
                            else
                            {
                                DrawCrazyZoomingText(ref OurGame.bigGameFont, "GO", new Vector2(640, 425), 4, ((float)(readyCounter % 60) / 60));
                            }

                            if (gameFlash)
                            {
                                string t = "You need to collect " + (levels[currentLevel].NumParts - parts) + " parts.";
                                int offset = (int)(OurGame.gameFont.MeasureString(t).X / 2);
                                DrawCrazyText(ref OurGame.gameFont, t, new Vector2(screenCenter.X - offset, 500), 2, Color.Yellow);
                            }
                        }
                        else
                        {
                            DrawCrazyText(ref OurGame.bigGameFont, "Game Over", new Vector2(640, 400), 4, Color.White);
                        }
                        
                    }
                }

                // readyCounter stays at 240 through the death pause, because the countdown does
                // not run while isDying, so Time Up shows for that whole pause.
                if (gameTimer <= 0 && readyCounter == 240)
                {
                    string t = "Time Up";
                    int offset = (int)(OurGame.bigGameFont.MeasureString(t).X / 2);
                    DrawCrazyText(ref OurGame.bigGameFont, t, new Vector2(screenCenter.X - offset, 200), 4, Color.White);
                }

            // Draws inside the same SpriteBatch pass as the HUD.
            DrawDebugHUD(gameTime);
            spriteBatch.End();

            
            base.Draw(gameTime);

        }

        /// <summary>
        /// Draws everything except the player, car and particle. That is the background, the eight
        /// tile layers from far to near, then enemies, breaking blocks, loose coins, pickups and
        /// platforms. It also sets View and Projection, which Draw reuses afterwards.
        /// </summary>
        private void RenderToTarget(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.CornflowerBlue);

            spriteBatch.Begin();
            // The background scrolls at one hundredth of the game layer: pos[0].X = -5000 puts it
            // at x = -50.
            spriteBatch.Draw(world.BackgroundTexture, new Vector2(pos[0].X / 100, 0), Color.White);

            spriteBatch.End();

            Vector2 offset = Vector2.Zero;
            offset.X = GraphicsDevice.Viewport.Width * 0.5f;
            offset.Y = GraphicsDevice.Viewport.Height * 0.5f;

            // The camera sits at the viewport centre looking along +Z with Vector3.Down as up, and
            // the orthographic box is viewport-sized. One world unit is therefore one pixel, with
            // x to the right and y downward.
            View = Matrix.CreateLookAt(new Vector3(offset, 0), new Vector3(offset, 1), Vector3.Down);
            Projection = Matrix.CreateOrthographic(offset.X * 2, offset.Y * 2, -0.5f, 1);
            GraphicsDevice.RasterizerState = RasterizerState.CullCounterClockwise;
            GraphicsDevice.DepthStencilState = DepthStencilState.Default;
            effect.Projection = Projection;
            effect.View = View;

            effect.CurrentTechnique.Passes[0].Apply();

            GraphicsDevice.BlendState = BlendState.AlphaBlend;

            //First Layer
            Matrix transform;
            transform = Matrix.Identity * Matrix.CreateTranslation(pos[0].X, pos[0].Y, 0f);
            effect.World = transform;
            effect.CurrentTechnique.Passes[0].Apply();

            //Draw the Tile Maps
            for (int i = myMaps.Length - 1; i >= 0; i--)
            {
                transform = Matrix.Identity * Matrix.CreateTranslation(pos[i].X, pos[i].Y, 0f);
                effect.World = transform;
                effect.CurrentTechnique.Passes[0].Apply();
                GraphicsDevice.BlendState = BlendState.AlphaBlend;

                graphics.GraphicsDevice.SetVertexBuffer(myMaps[i].VertexBuffer);
                graphics.GraphicsDevice.Indices = myMaps[i].IndexBuffer;
                graphics.GraphicsDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, myMaps[i].VertexBuffer.VertexCount, 0, myMaps[i].IndexBuffer.IndexCount / 3);
            }

            // After the loop, effect.World holds the pos[0] translation, so every sprite below
            // scrolls with the game map.
            foreach (Enemy enemy in enemies)
            {
                // Enemies outside cameraRect are not drawn.
                if (enemy.IsAlive
                    && enemy.BoundingRectangle.Intersects(cameraRect))
                {
                    graphics.GraphicsDevice.SetVertexBuffer(enemy.VertexBuffer);
                    graphics.GraphicsDevice.Indices = enemy.IndexBuffer;
                    if (enemy.VertexBuffer != null)
                    {
                        graphics.GraphicsDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, enemy.VertexBuffer.VertexCount, 0, enemy.IndexBuffer.IndexCount / 3);
                    }
                }
            }

                foreach (BreakingBlock b in breakingBlocks)
                {
                    foreach (Sprite2D s in b.Blocks)
                    {
                        graphics.GraphicsDevice.SetVertexBuffer(s.VertexBuffer);
                        graphics.GraphicsDevice.Indices = s.IndexBuffer;
                        graphics.GraphicsDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, s.VertexBuffer.VertexCount, 0, s.IndexBuffer.IndexCount / 3);
                    }
                }
            

            foreach (BouncingCoin b in looseCoins)
            {
                // Loose coins are drawn steadily while their timer is at least 60, then blink with
                // gameFlashFast.
                if (b.CoinTimer >= 60 || gameFlashFast)
                {
                    foreach (Sprite2D s in b.Coins)
                    {
                        graphics.GraphicsDevice.SetVertexBuffer(s.VertexBuffer);
                        graphics.GraphicsDevice.Indices = s.IndexBuffer;
                        graphics.GraphicsDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, s.VertexBuffer.VertexCount, 0, s.IndexBuffer.IndexCount / 3);
                    }
                }
            }


            //Draw Pickup Objects

            foreach(AnimatedSprite2D a in pickupObjects)
            {
                    graphics.GraphicsDevice.SetVertexBuffer(a.VertexBuffer);
                    graphics.GraphicsDevice.Indices = a.IndexBuffer;
                    graphics.GraphicsDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, a.VertexBuffer.VertexCount, 0, a.IndexBuffer.IndexCount / 3);
            }

            // Exceptions while drawing platforms are caught and ignored, so the frame still
            // completes.
            try
            {

                foreach (Sprite2D p in platforms)
                {
                    graphics.GraphicsDevice.SetVertexBuffer(p.VertexBuffer);
                    graphics.GraphicsDevice.Indices = p.IndexBuffer;
                    graphics.GraphicsDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, p.VertexBuffer.VertexCount, 0, p.IndexBuffer.IndexCount / 3);
                }
            }
            catch (Exception)
            {
                
            }
        }

        /// <summary>
        /// Draws black copies at the four diagonal offsets (x and y both non-zero), then the text
        /// in colour on top. A thickness of 2 puts the shadows at (±2, ±2).
        /// </summary>
        private void DrawCrazyText(ref SpriteFont f, string text, Vector2 pos, int shadowThickness, Color c)
        {
            Vector2 offset=Vector2.Zero;
            // Draw Shadows in every direction around the shadow text
            for (int x = -1; x <= 1; x++)
            {
                for (int y = -1; y <= 1; y++)
                {
                    offset.X = x * shadowThickness;
                    offset.Y = y * shadowThickness;
                    if (x != 0 && y != 0)
                    {
                        spriteBatch.DrawString(f, text, pos + offset, Color.Black);
                    }
                }
            }

            spriteBatch.DrawString(f, text, pos, c);
        }

        /// <summary>
        /// The origin is half the measured text size, so the text scales around pos. The shadows
        /// sit one pixel off on each diagonal.
        /// </summary>
        private void DrawCrazyZoomingText(ref SpriteFont f, string text, Vector2 pos, int shadowThickness, float scale)
        {
            float x = f.MeasureString(text).X / 2;
            float y = f.MeasureString(text).Y / 2;

            Vector2 offset=Vector2.Zero;
            // Draw Shadows in every direction around the shadow text
            for (int i = -1; i <= 1; i++)
            {
                for (int j = -1; j <= 1; j++)
                {
                    offset.X = i;
                    offset.Y = j;
                    if (i != 0 && j != 0)
                    {
                        spriteBatch.DrawString(f, text, pos + offset, Color.Black, 0, new Vector2(x,y) , scale, SpriteEffects.None, 0);
                    }
                }
            }

            offset=Vector2.Zero;

            spriteBatch.DrawString(f, text, pos+offset, Color.White, 0, new Vector2(x,y), scale, SpriteEffects.None,0);
        }

        /// <summary>
        /// GC.GetTotalMemory(true) waits for a garbage collection before it measures, so this runs
        /// a collection on every Draw.
        /// </summary>
        private void DrawDebugHUD(GameTime g)
        {
            spriteBatch.DrawString(OurGame.gameFont, "Garbage: " + GC.GetTotalMemory(true), new Vector2(100, 2020), Color.Black);
        }

        /// <summary>
        /// Reads a text map. The first line is "height width". Then come eight blocks of height
        /// lines, each with width space-separated ints, in LayerType order. For example, "12 200"
        /// gives 12 × 200 arrays and 96 data lines.
        /// </summary>
        private void LoadMap(String filename)
        {
            Stream fileStream = TitleContainer.OpenStream(filename);
            StreamReader reader = new StreamReader(fileStream);
            string t = reader.ReadLine();
            
            string[] tokens = t.Split(' ');
            mapHeight = int.Parse(tokens[0]);
            mapWidth = int.Parse(tokens[1]);

            gameMap = new int[mapHeight, mapWidth];
            coinMap = new int[mapHeight, mapWidth];

            nearMap0 = new int[mapHeight, mapWidth];
            midMap0 = new int[mapHeight, mapWidth];
            farMap0 = new int[mapHeight, mapWidth];

            nearMap1 = new int[mapHeight, mapWidth];
            midMap1 = new int[mapHeight, mapWidth];
            farMap1 = new int[mapHeight, mapWidth];
           
            for (int k = 0; k < 8; k++)
            {
                for (int y = 0; y < mapHeight; y++)
                {
                    string temp = reader.ReadLine();
                    // One blank line is skipped before a row, which allows a blank separator
                    // between layer blocks.
                    if (temp.Length == 0)
                    {
                        temp = reader.ReadLine();
                    }
                    tokens = temp.Split(' ');
                    for (int x = 0; x < mapWidth; x++)
                    {

                        if (k == (int)LayerType.GameMap)
                        {
                            gameMap[y, x] = int.Parse(tokens[x]);
                        }
                        else if (k == (int)LayerType.CoinMap)
                        {
                            // Positive coin-layer ids are stored one lower, so a 378 in the file
                            // becomes tile 377 (one gear). 0 stays 0.
                            if (int.Parse(tokens[x]) > 0)
                            {
                                coinMap[y, x] = int.Parse(tokens[x]) - 1;
                            }
                            else
                            {
                                coinMap[y, x] = int.Parse(tokens[x]);
                            }
                        }
                        else if (k == (int)LayerType.NearBackground0)
                        {
                            nearMap0[y, x] = int.Parse(tokens[x]);
                        }
                        else if (k == (int)LayerType.NearBackground1)
                        {
                            nearMap1[y, x] = int.Parse(tokens[x]);
                        }
                        else if (k == (int)LayerType.MidBackground0)
                        {
                            midMap0[y, x] = int.Parse(tokens[x]);
                        }
                        else if (k == (int)LayerType.MidBackground1)
                        {
                            midMap1[y, x] = int.Parse(tokens[x]);
                        }
                        else if (k == (int)LayerType.FarBackground0)
                        {
                            farMap0[y, x] = int.Parse(tokens[x]);
                        }
                        else if (k == (int)LayerType.FarBackground1)
                        {
                            farMap1[y, x] = int.Parse(tokens[x]);
                        }
                    }
                }
            }

            // The reader is closed, then the stream.
            reader.Close();
            fileStream.Close();


           
        }

        /// <summary>
        /// Keeps this screen drawn under the fading state and enabled, so the game-over branch of
        /// Update still runs. Under the buy screen it stays drawn but stops updating.
        /// </summary>
        protected override void StateChanged(object sender, EventArgs e)
        {
            base.StateChanged(sender, e);

            if (GameManager.State == OurGame.FadingState.Value)
            {
                Visible = true;
                Enabled = true;
            }
            if (GameManager.State == OurGame.BuyScreenState.Value)
            {
                Visible = true;
                Enabled = false;
            }

        }
    }
}
