/*
 * Level holds the asset names, enemy and platform positions and part count for one level, and
 * CheckPoint holds a point plus its own copy of a position array. Level keeps its arrays by
 * reference, so copies of a Level share and see changes to the same arrays.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace GearHead
{
    public struct Level
    {
        string mapImage;
        string backGroundImage;
        string mapData;
        Vector2[] enemyLocs;
        int[] platformLocs;
        int numParts;

        /// <summary>
        /// Stores the arrays as given, not copied, so later changes by the caller show through
        /// EnemyLocs and PlatformLocs.
        /// </summary>
        public Level(string pic, string backPic, string data, Vector2[] eLocs, int[] pLocs, int nParts)
        {
            mapImage = pic;
            backGroundImage = backPic;
            mapData = data;
            enemyLocs = eLocs;
            platformLocs = pLocs;
            numParts = nParts;
        }

        public string MapImage
        {
            get { return mapImage; }
            set { mapImage = value; }
        }

        public string BackGroundImage
        {
            get { return backGroundImage; }
            set { backGroundImage = value; }
        }

        public string MapData
        {
            get { return mapData; }
            set { mapData = value; }
        }

        public Vector2[] EnemyLocs
        {
            get { return enemyLocs; }
            set { enemyLocs = value; }
        }

        public int[] PlatformLocs
        {
            get { return platformLocs; }
            set { platformLocs = value; }
        }

        public int NumParts
        {
            get { return numParts; }
            set { numParts = value; }
        }
    }

    /// <summary>
    /// A checkpoint position together with a snapshot of positions taken when the checkpoint is
    /// made.
    /// </summary>
    struct CheckPoint
    {
        public Vector2 checkPoint;
        public Vector2[] checkPos;

        /// <summary>
        /// Throws NullReferenceException if p is null; an empty p gives an empty checkPos.
        /// </summary>
        public CheckPoint(Vector2 v, Vector2[] p)
        {
            checkPoint = v;
            checkPos = new Vector2[p.Length];
            for (int i = 0; i < p.Length; i++)
            {
                checkPos[i] = p[i]; // pass values not references so when the vector2 array is altered not effected
            }
        }
    }
}
