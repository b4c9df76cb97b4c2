/*
 * Exercises TerrainEditManager's placement and deletion rules on small grids built by the Editor
 * helper. A tile chosen with Pick is only tested against isValid, while Place also asserts it is
 * valid and then adds it. Together the tests cover upper tiles needing a base tile, a base tile
 * staying while something stands on it, a wall being refused on the goal, off-grid indices mapping
 * to None, and the last line surviving deletion.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The old terrain editor's grid rules, driven through TerrainEditManager.</summary>
    public class TerrainEditTests
    {
        /// <summary>
        /// The index (-1, -1) that GetTileIndex is expected to return for a position off the grid.
        /// </summary>
        private static readonly Vector2Int None = Vector2Int.one * -1;

        [Fact]
        public void AnUpperTileNeedsABaseTileUnderIt()
        {
            using TestScene scene = new TestScene("editor");
            TerrainEditManager editor = Editor(3, 3);
            Pick(editor, TileMode.Box, 0);
            Assert.False(editor.isValid(new Vector2Int(1, 1)));

            Place(editor, TileMode.Road, 0, new Vector2Int(1, 1));
            Pick(editor, TileMode.Box, 0);
            Assert.True(editor.isValid(new Vector2Int(1, 1)));
        }

        [Fact]
        public void ABaseTileStaysWhileATileStandsOnIt()
        {
            using TestScene scene = new TestScene("editor");
            TerrainEditManager editor = Editor(3, 3);
            Vector2Int cell = new Vector2Int(1, 1);
            Place(editor, TileMode.Road, 0, cell);
            Place(editor, TileMode.Box, 0, cell);

            // Deleting the base while the box still stands on it is expected to leave the base in
            // place.
            editor.DeleteTile(cell, TileLayer.Base);
            Assert.NotNull(editor.Tiles[1, 1].BaseTile);

            // Once the upper tile is gone, the same base delete removes the base.
            editor.DeleteTile(cell, TileLayer.Upper);
            editor.DeleteTile(cell, TileLayer.Base);
            Assert.Null(editor.Tiles[1, 1].UpperTile);
            Assert.Null(editor.Tiles[1, 1].BaseTile);
        }

        [Fact]
        public void AWallCantStandOnTheGoal()
        {
            using TestScene scene = new TestScene("editor");
            TerrainEditManager editor = Editor(3, 3);
            Place(editor, TileMode.Road, 0, new Vector2Int(1, 1));
            // Setting the goal after the road is placed, so only the box is judged against it.
            editor.EndPoint = new Vector2Int(1, 1);

            Pick(editor, TileMode.Box, 0);
            Assert.False(editor.isValid(new Vector2Int(1, 1)));
        }

        [Fact]
        public void AnIndexOffTheGridIsNoneAndDiffersFromItsValidIndex()
        {
            using TestScene scene = new TestScene("editor");
            TerrainEditManager editor = Editor(4, 3);

            Assert.Equal(new Vector2Int(1, 2), editor.GetTileIndex(editor.Tiles[1, 2].TilePosition));
            // A position one unit right of that tile is expected to fall outside the grid.
            Vector2Int off = editor.GetTileIndex(editor.Tiles[2, 3].TilePosition + Vector3.right);
            Assert.Equal(None, off);
            // GetValidIndex is expected to map the off-grid index to some index other than None.
            Assert.NotEqual(off, editor.GetValidIndex(off));
        }

        [Fact]
        public void TheLastLineCantBeDeleted()
        {
            using TestScene scene = new TestScene("editor");
            TerrainEditManager editor = Editor(3, 1);

            // The grid has only one line, so the delete is expected to leave it unchanged.
            editor.DeleteLine(false, 0);

            Assert.Equal(1, editor.Tiles.GetLength(0));
        }

        /// <summary>
        /// An editor with a grid of the given columns and rows, and the editor camera it keeps in
        /// step with the grid.
        /// </summary>
        private static TerrainEditManager Editor(int columns, int rows)
        {
            // The camera with its controller exists before the manager is created and sized.
            GameObject camera = new GameObject("EditorCamera");
            camera.AddComponent<Camera>();
            camera.AddComponent<Editor_CameraController>();
            TerrainEditManager editor = new GameObject("TerrainEditManager").AddComponent<TerrainEditManager>();
            editor.Level = 1;
            // SetSize is expected to return 0 for the sizes used in these tests.
            Assert.Equal(0, editor.SetSize(new Vector2Int(columns, rows)));
            return editor;
        }

        private static void Pick(TerrainEditManager editor, TileMode mode, int id)
        {
            editor.currentTileMode = mode;
            editor.currentTileID = id;
        }

        private static void Place(TerrainEditManager editor, TileMode mode, int id, Vector2Int cell)
        {
            Pick(editor, mode, id);
            // Asserting validity first makes a refused placement fail the test here instead of
            // AddTile quietly adding nothing.
            Assert.True(editor.isValid(cell));
            editor.AddTile(cell);
        }
    }
}
