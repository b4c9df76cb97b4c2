/*
 * Checks that CfgParamParser.Instance.Parse turns one config cell into the value its column type
 * names, from scalars and enums up to lists, arrays, vectors, dictionaries, tuples and nested
 * lists. The third argument holds the separators, one per depth of nesting, outermost first.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Every column type CfgParamParser reads from a config CSV cell.</summary>
    public class ConfigParserTests
    {
        private static object Parse(string type, string cell, string separators)
        {
            return CfgParamParser.Instance.Parse(type, cell, separators);
        }

        [Fact]
        public void ScalarColumnsParseAndBadNumbersFallBackToZero()
        {
            Assert.Equal(42, Parse("int", "42", "|"));
            // A cell that is not a number gives 0 rather than throwing.
            Assert.Equal(0, Parse("int", "x", "|"));
            Assert.Equal(1.5f, Parse("float", "1.5", "|"));
            Assert.Equal(2.25, Parse("double", "2.25", "|"));
            Assert.Equal(true, Parse("bool", "true", "|"));
            // A string cell comes back whole, its semicolon kept.
            Assert.Equal("a;b", Parse("string", "a;b", "|"));
        }

        [Fact]
        public void EnumColumnsResolveByNameAndCombineFlags()
        {
            Assert.Equal(LevelMode.Hard, Parse("LevelMode", "Hard", "|"));
            // Flag names joined by the separator are ORed into one value.
            Assert.Equal(TileAbilityType.CanCreateTrap | TileAbilityType.GenEnemy, Parse("TileAbilityType", "CanCreateTrap|GenEnemy", "|"));
        }

        [Fact]
        public void ContainerColumnsSplitOnOneSeparatorPerDepth()
        {
            Assert.Equal(new List<int> { 1, 2, 3 }, Parse("List<int>", "1;2;3", ";"));
            Assert.Equal(new[] { 4, 5 }, Parse("int[]", "4;5", ";"));
            Assert.Equal(new Vector2Int(3, 4), Parse("Vector2Int", "3;4", ";"));
            Assert.Equal(new Vector3(1f, 2f, 3f), Parse("Vector3", "1;2;3", ";"));
            // With ";:", entries split on ';' and each entry splits on ':' into key and value.
            Assert.Equal(new Dictionary<string, float> { { "hp", 1.5f }, { "speed", 2f } }, Parse("Dictionary<string,float>", "hp:1.5;speed:2", ";:"));
            System.Runtime.CompilerServices.ITuple tuple = (System.Runtime.CompilerServices.ITuple)Parse("(int,string)", "7;seven", ";");
            Assert.Equal(7, tuple[0]);
            Assert.Equal("seven", tuple[1]);

            // Depth by depth: ';' gives "1:2|3:4" and "5:6", '|' splits the first into "1:2" and
            // "3:4", and ':' splits each of those into x and y.
            List<List<Vector2Int>> nested = (List<List<Vector2Int>>)Parse("List<List<Vector2Int>>", "1:2|3:4;5:6", ";|:");
            Assert.Equal(2, nested.Count);
            Assert.Equal(new[] { new Vector2Int(1, 2), new Vector2Int(3, 4) }, nested[0]);
            Assert.Equal(new[] { new Vector2Int(5, 6) }, nested[1]);

            // An empty cell gives null, not an empty list.
            Assert.Null(Parse("List<int>", "", ";"));
        }
    }
}
