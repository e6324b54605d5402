using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
namespace GearHead
{
    /// <summary>
    /// Builds one textured quad per non-empty map cell into dynamic buffers and keeps a hit
    /// rectangle per tile.
    /// </summary>
    class TileMap
    {
        GraphicsDeviceManager graphics;

        /// <summary>
        /// Buffers are recreated on every non-empty build and left unchanged when the map is empty.
        /// </summary>
        DynamicVertexBuffer vertexBuffer;
        DynamicIndexBuffer indexBuffer;

        List<TileRectangle> boundingRectangles;

        List<VertexPositionTexture> vertList;
        List<int> indList;

        int[,] map;
        /// <summary>
        /// One texture cell width (0.025), so each animation frame shifts sampling one cell to the
        /// right.
        /// </summary>
        Vector2 textureDiff = new Vector2(0.025f, 0f);

        int frame;
        int frameCounter;

        public TileMap(GraphicsDeviceManager g)
        {
            graphics = g;
            vertList = new List<VertexPositionTexture>();
            indList = new List<int>();
            boundingRectangles = new List<TileRectangle>();

            BuildChunk();
        }

        public TileMap(GraphicsDeviceManager g, int[,] tMap)
        {
            graphics = g;
            map = tMap;
            vertList = new List<VertexPositionTexture>();
            indList = new List<int>();
            boundingRectangles = new List<TileRectangle>();

            VertexPositionTexture c = new VertexPositionTexture();
            c.Position = new Vector3(100, 100, 0);
            c.TextureCoordinate = new Vector2(0, 0);

            BuildChunk();
        }

        public int[,] Map
        {
            get { return map; }
            set { map = value; }
        }

        public DynamicVertexBuffer VertexBuffer
        {
            get { return vertexBuffer; }
            set { vertexBuffer = value; }
        }

        public DynamicIndexBuffer IndexBuffer
        {
            get { return indexBuffer; }
            set { indexBuffer = value; }
        }

        public List<VertexPositionTexture> VertexList
        {
            get { return vertList; }
            set { vertList = value; }
        }

        public List<int> IndexList
        {
            get { return indList; }
            set { indList = value; }
        }

        public List<TileRectangle> BoundingRectangles
        {
            get { return boundingRectangles; }
            set { boundingRectangles = value; }
        }

        /// <summary>
        /// Rebuilds all geometry from map; cell value 0 is empty and value n uses texture cell n -
        /// 1.
        /// </summary>
        public void BuildChunk()
        {
            //clear the lists at every build
            vertList.Clear();
            indList.Clear();
            boundingRectangles.Clear();

            //nothing to build without a map
            if (map == null)
                return;

            //rectangle numbering
            int k = 0;

            //your level width
            int width = map.GetUpperBound(0) - map.GetLowerBound(0) + 1;

            //your level height
            int height = map.GetUpperBound(1) - map.GetLowerBound(1) + 1;

            for (int columnIndex = 0; columnIndex < width; columnIndex++)
            {
                for (int rowIndex = 0; rowIndex < height; rowIndex++)
                {
                    //dont draw white spaces
                    if (map[columnIndex, rowIndex] - 1 != -1)
                    {
                        // Numbering k only counts drawn tiles, so index offsets stay contiguous
                        // with the vertices.
                        InitializeVertices(rowIndex, columnIndex, (short)(map[columnIndex, rowIndex] - 1), k);
                        InitializeIndices(k);
                        k++;
                    }
                }
            }

            if (vertList.Count > 0)
            {
                //setup vertex/index buffers, releasing those of the last build
                if (vertexBuffer != null)
                {
                    vertexBuffer.Dispose();
                    indexBuffer.Dispose();
                }
                vertexBuffer = new DynamicVertexBuffer(graphics.GraphicsDevice, typeof(VertexPositionTexture), vertList.Count, BufferUsage.None);
                indexBuffer = new DynamicIndexBuffer(graphics.GraphicsDevice, IndexElementSize.ThirtyTwoBits, indList.Count, BufferUsage.None);
                vertexBuffer.SetData<VertexPositionTexture>(vertList.ToArray(), 0, vertList.Count);
                indexBuffer.SetData<int>(indList.ToArray(), 0, indList.Count);

            }
        }

        //r is row, c is column, texType is the cell of the tile on the texture
        //tileNum is the number of the tile in the chunk
        public void InitializeVertices(int r, int c, short texType, int tileNum)
        {
            //Position is the xy value of the vertex, coordinate 
            //is what place on image file it corresponds too
            Vector3 position;
            Vector2 coordinate;


            //********** SCREEN COORIDINATES *****************//

            //since its basically a giant matrix
            //the (index * tilesize) is the "location of that 
            //cell" in the matrix
            //Ends up drawing it like so

            //00  01  02  03  04
            //10  
            //20              24
            //30
            //40  41  42  43  44

            float tileSize = 48.0f;
            // The row index becomes screen X and the column index screen Y, so map[c, r] appears
            // transposed on screen.
            Vector3 scrLoc = new Vector3(r, c, 0.0f) + new Vector3(0, 0, 0);

            //************* Texture Coordinates ***********///
            //The texture holds 40 cells per row, each cell is 0.025 wide
            //and 0.1 high, so the column is texType % 40 and the row texType / 40
            int xTile = texType % 40;
            int yTile = texType / 40;

            //the 0.001f offset makes sure we aren't picking up
            //black lines that sometimes occur in between cells
            float left = xTile * 0.025f + 0.001f;
            // The right and bottom edges have no inset, only the left and top get the 0.001
            // offset.
            float right = xTile * 0.025f + 0.025f;
            float top = yTile * 0.1f + 0.001f;
            float bottom = yTile * 0.1f + 0.1f;

            //get the right position from screen location (matrix),
            //tileSize is element of triangle
            //so this is how we initialize our triangles

            //p1 = left top
            position = new Vector3(0, 0, 0) + scrLoc * tileSize;
            coordinate = new Vector2(left, top);
            vertList.Add(new VertexPositionTexture(position, coordinate));

            // Records the tile's pixel rectangle and its raw map value (still 1-based) for
            // collision.
            boundingRectangles.Add(new TileRectangle((int)position.X, (int)position.Y, (int)tileSize, (int)tileSize,
                new Vector2(r, c), map[c, r]));

            //p2 = right bottom
            position = new Vector3(tileSize, tileSize, 0) + scrLoc * tileSize;
            coordinate = new Vector2(right, bottom);
            vertList.Add(new VertexPositionTexture(position, coordinate));

            //p3 = left bottom
            position = new Vector3(0, tileSize, 0) + scrLoc * tileSize;
            coordinate = new Vector2(left, bottom);
            vertList.Add(new VertexPositionTexture(position, coordinate));

            //p4 = right top
            position = new Vector3(tileSize, 0, 0) + scrLoc * tileSize;
            coordinate = new Vector2(right, top);
            vertList.Add(new VertexPositionTexture(position, coordinate));
        }

        //tileNum is like row number in terms of a matrix
        public void InitializeIndices(int tileNum)
        {
            // Four vertices per tile, so tile 3 uses vertices 12 to 15.
            int currentTile = 4 * tileNum;

            // Two triangles: top-left, bottom-right, bottom-left, then top-left, top-right,
            // bottom-right.
            indList.Add(currentTile + 0);
            indList.Add(currentTile + 1);
            indList.Add(currentTile + 2);

            indList.Add(currentTile + 0);
            indList.Add(currentTile + 3);
            indList.Add(currentTile + 1);
        }

        //basically just a pulsing y/x coordinate 
        //right now its set to change every 10 cycles
        public void updateAnimatedTiles()
        {
            //make frame count go from 0-3
            if (++frameCounter % 10 == 0)
            {
                if (++frame >= 4)
                {
                    frame = 0;
                }
            }

            // Offsets are applied to a copy of the base vertices, so the shift never accumulates
            // across calls.
            VertexPositionTexture[] v = vertList.ToArray();

            for (int i = 0; i < v.Length; i++)
            {
                v[i].TextureCoordinate += textureDiff * frame;
            }

            // Needs a built, non-empty map; vertexBuffer stays null otherwise.
            vertexBuffer.SetData<VertexPositionTexture>(v, 0, v.Length);
        }


    }
}
