using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>C1 to C3: the old terrain editor's grid rules, driven through TerrainEditManager.</summary>
    public class TerrainEditTests
    {
        private static readonly Vector2Int None = Vector2Int.one * -1;

        [Fact]
        public void SetSizeRefusesASideOutOfRangeAndKeepsTheMap()
        {
            using TestScene scene = new TestScene("editor");
            TerrainEditManager editor = Editor(4, 3);

            Assert.Equal(1, editor.SetSize(new Vector2Int(0, 3)));
            Assert.Equal(1, editor.SetSize(new Vector2Int(4, 101)));
            Assert.Equal(3, editor.Tiles.GetLength(0));
        }

        [Fact]
        public void SetSizeBuildsSizeYRowsOfSizeXColumnsAndAnUnchangedSizeKeepsTheTiles()
        {
            using TestScene scene = new TestScene("editor");
            TerrainEditManager editor = Editor(4, 3);
            Place(editor, TileMode.Road, 0, new Vector2Int(2, 3));

            Assert.Equal(new[] { 3, 4 }, new[] { editor.Tiles.GetLength(0), editor.Tiles.GetLength(1) });
            Assert.Equal(2, editor.SetSize(new Vector2Int(4, 3)));
            Assert.NotNull(editor.Tiles[2, 3].BaseTile);
        }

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

            editor.DeleteTile(cell, TileLayer.Base);
            Assert.NotNull(editor.Tiles[1, 1].BaseTile);

            editor.DeleteTile(cell, TileLayer.Upper);
            editor.DeleteTile(cell, TileLayer.Base);
            Assert.Null(editor.Tiles[1, 1].UpperTile);
            Assert.Null(editor.Tiles[1, 1].BaseTile);
        }

        [Fact]
        public void AMultiCellTileCoversItsTurnedPointsAndGoesAsAWhole()
        {
            using TestScene scene = new TestScene("editor");
            TerrainEditManager editor = Editor(3, 3);
            Place(editor, TileMode.Road, 0, new Vector2Int(0, 0));
            Place(editor, TileMode.Road, 0, new Vector2Int(0, 1));
            // Box_2 covers its cell and the next one along world +z; turned by 90 that is the next column.
            editor.PreRotateAngle = 90;
            Place(editor, TileMode.Box, 2, new Vector2Int(0, 0));

            Assert.Equal(new Vector2Int(0, 0), editor.Tiles[0, 1].ParentPos[(int)TileLayer.Upper]);
            Pick(editor, TileMode.Box, 0);
            Assert.False(editor.isValid(new Vector2Int(0, 1)));

            editor.DeleteTile(new Vector2Int(0, 1), TileLayer.Upper);
            Assert.Null(editor.Tiles[0, 0].UpperTile);
            Assert.Equal(None, editor.Tiles[0, 1].ParentPos[(int)TileLayer.Upper]);
        }

        [Fact]
        public void AWallCantStandOnTheGoal()
        {
            using TestScene scene = new TestScene("editor");
            TerrainEditManager editor = Editor(3, 3);
            Place(editor, TileMode.Road, 0, new Vector2Int(1, 1));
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
            Vector2Int off = editor.GetTileIndex(editor.Tiles[2, 3].TilePosition + Vector3.right);
            Assert.Equal(None, off);
            Assert.NotEqual(off, editor.GetValidIndex(off));
        }

        [Fact]
        public void AddLineInsertsAnEmptyLineAndMovesTheTilesAndGoalBehindIt()
        {
            using TestScene scene = new TestScene("editor");
            TerrainEditManager editor = Editor(3, 2);
            Place(editor, TileMode.Road, 0, new Vector2Int(1, 1));
            editor.EndPoint = new Vector2Int(1, 1);

            editor.AddLine(true, 1, true);

            Assert.Equal(4, editor.Tiles.GetLength(1));
            Assert.Null(editor.Tiles[1, 1].BaseTile);
            Assert.NotNull(editor.Tiles[1, 2].BaseTile);
            Assert.Equal(new Vector2Int(1, 2), editor.EndPoint);
        }

        [Fact]
        public void DeleteLineRemovesEveryTileOnItAndMovesTheLinesBehindBack()
        {
            using TestScene scene = new TestScene("editor");
            TerrainEditManager editor = Editor(2, 3);
            Place(editor, TileMode.Road, 0, new Vector2Int(0, 0));
            Place(editor, TileMode.Road, 0, new Vector2Int(1, 0));
            Place(editor, TileMode.Box, 2, new Vector2Int(1, 0));
            Place(editor, TileMode.Water, 0, new Vector2Int(2, 1));

            editor.DeleteLine(false, 0);

            Assert.Equal(2, editor.Tiles.GetLength(0));
            // The box covering the deleted row went with it; its own base stays and moves up.
            Assert.Null(editor.Tiles[0, 0].UpperTile);
            Assert.NotNull(editor.Tiles[0, 0].BaseTile);
            Assert.Equal("Water_0", editor.Tiles[1, 1].BaseTile.name);
        }

        [Fact]
        public void TheLastLineCantBeDeleted()
        {
            using TestScene scene = new TestScene("editor");
            TerrainEditManager editor = Editor(3, 1);

            editor.DeleteLine(false, 0);

            Assert.Equal(1, editor.Tiles.GetLength(0));
        }

        [Fact]
        public void ReEditLoadsALevelsTilesFootprintsAndGoal()
        {
            using TestScene scene = new TestScene("editor");
            TerrainEditManager editor = Editor(1, 1);

            editor.ReEdit(1);

            Assert.Equal(new[] { 5, 12 }, new[] { editor.Tiles.GetLength(0), editor.Tiles.GetLength(1) });
            Assert.Equal(new Vector2Int(2, 11), editor.EndPoint);
            Assert.Equal("Box_1", editor.Tiles[1, 4].UpperTile.name);
            Assert.Null(editor.Tiles[1, 3].UpperTile);
            Assert.Equal(editor.Tiles[2, 3].TilePosition, editor.Tiles[2, 3].BaseTile.transform.position);
        }

        /// <summary>
        /// An editor with a grid of the given columns and rows, and the editor camera it keeps in
        /// step with the grid.
        /// </summary>
        private static TerrainEditManager Editor(int columns, int rows)
        {
            GameObject camera = new GameObject("EditorCamera");
            camera.AddComponent<Camera>();
            camera.AddComponent<Editor_CameraController>();
            TerrainEditManager editor = new GameObject("TerrainEditManager").AddComponent<TerrainEditManager>();
            editor.Level = 1;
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
            Assert.True(editor.isValid(cell));
            editor.AddTile(cell);
        }
    }
}
