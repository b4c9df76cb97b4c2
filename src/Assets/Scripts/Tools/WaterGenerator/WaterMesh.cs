/*
 * Builds and edits a water mesh from unit cubes placed on a grid. Each cube is a 4 by 4 grid of
 * small boxes, and each box has a top face and four side faces. Vertices are shared by position
 * through an index dictionary. Triangles are toggled, so a face shared by two adjacent boxes
 * cancels out and only the outer surface stays. Every Add or Remove rebuilds the MeshFilter's mesh
 * from the current vertices and triangles.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Tools.WaterGenerator
{
    public class WaterMesh : MonoBehaviour
    {
        /// <summary>
        /// 4 cells of width 0.25 per side make each cube span exactly 1 unit in x and z.
        /// </summary>
        public const int SubDivide = 4;
        private readonly float _width = 0.25f;
        public float Height { get; } = 1;
        /// <summary>
        /// Holds the offset corner positions of placed cubes and is used only for duplicate checks.
        /// The geometry itself lives in the vertex dictionary and the triangle list.
        /// </summary>
        private List<Vector3> _cubes = new List<Vector3>();

        private int _curIndex;
        private readonly Dictionary<int, Vector3> _vertexDictionary = new Dictionary<int, Vector3>();
        private readonly List<Triangle> _triangleList = new List<Triangle>();

        public void Add(Vector3 position)
        {
            // Moves from a cell centre to the cube's corner. For example, (3,0,5) becomes
            // (2.5,0,4.5), so the cube covers x 2.5 to 3.5 and z 4.5 to 5.5.
            position += new Vector3(-0.5f, 0, -0.5f);
            if (!_cubes.Contains(position))
            {
                AddCube(position);
                GenerateMesh();
                _cubes.Add(position);
            }
            else
            {
                Debug.Log("有重复方块");
            }
        }
        public void Remove(Vector3 position)
        {
            position += new Vector3(-0.5f, 0, -0.5f);
            if (_cubes.Contains(position))
            {
                RemoveCube(position);
                GenerateMesh();
                _cubes.Remove(position);
            }
            else
            {
                Debug.Log("该位置无方块");
            }
        }
        public void RemoveAll()
        {
            // Each cube's removal is attempted on its own, and any exception is swallowed so the
            // remaining cubes are still removed. Vertices are never removed from the dictionary,
            // so the vertex count only grows.
            for (int i = _cubes.Count - 1; i >= 0; i--)
            {
                try
                {
                    RemoveCube(_cubes[i]);
                }
                catch
                {
                    // ignored
                }
            }
            GenerateMesh();
            _cubes.Clear();
        }


        /// <summary>
        /// Vertices are matched by exact Vector3 equality through a linear scan of the values. Keys
        /// are handed out as 0, 1, 2 and so on and are never deleted, which GetVertices relies on.
        /// </summary>
        int AddVertex(Vector3 vertex)
        {
            if (!_vertexDictionary.ContainsValue(vertex))
            {
                _vertexDictionary.Add(_curIndex, vertex);
                return _curIndex++;
            }
            return FindIndex(vertex);
        }

        int FindIndex(Vector3 vertex)
        {
            if (_vertexDictionary.ContainsValue(vertex))
            {
                foreach (KeyValuePair<int, Vector3> kvp in _vertexDictionary)
                {
                    if (kvp.Value == vertex)
                    {
                        return kvp.Key;
                    }
                }
                return -1;
            }
            return -1;
        }

        /// <summary>
        /// Toggles the face: a triangle with the same three indices in any order is removed instead
        /// of added. When two boxes side by side both add their shared wall, the wall disappears.
        /// </summary>
        void AddTriangle(Triangle triangle)
        {
            Triangle sameTriangle = FindSameTriangle(triangle);
            if (sameTriangle == null)
            {
                _triangleList.Add(triangle);
            }
            else
            {
                _triangleList.Remove(sameTriangle);
            }
        }

        /// <summary>
        /// Matches by vertex set and ignores order and winding, so (1,2,3) matches (3,1,2) and
        /// (3,2,1).
        /// </summary>
        Triangle FindSameTriangle(Triangle triangle)
        {
            List<int> indexes = new List<int> {triangle.X, triangle.Y, triangle.Z};
            foreach (Triangle tri in _triangleList)
            {
                if (indexes.Contains(tri.X) && indexes.Contains(tri.Y) && indexes.Contains(tri.Z))
                {
                    return tri;
                }
            }
            return null;
        }

        /// <summary>
        /// If the face is not present, for example an inner wall that was cancelled when a
        /// neighbour box was added, it is added back with reversed winding (Z,Y,X), so it faces the
        /// opposite way.
        /// </summary>
        void RemoveTriangle(Triangle triangle)
        {
            Triangle sameTriangle = FindSameTriangle(triangle);
            if (sameTriangle == null)
            {
                _triangleList.Add(new Triangle(triangle.Z, triangle.Y, triangle.X));
            }
            else
            {
                _triangleList.Remove(sameTriangle);
            }
        }

        void AddPoly(Vector3 position)
        {
            float x = position.x;
            float y = position.y;
            float z = position.z;
            // Indices 0 to 3 are the top corners at y, and 4 to 7 are the same corners at y -
            // Height. The ten triangles below form the top and the four sides, with no bottom
            // face.
            int[] indexes = new int[] {
                AddVertex(new Vector3(x, y, z)),
                AddVertex(new Vector3(x, y, z + _width)),
                AddVertex(new Vector3(x + _width, y, z + _width)),
                AddVertex(new Vector3(x + _width, y, z)),
                AddVertex(new Vector3(x, y - Height, z)),
                AddVertex(new Vector3(x, y - Height, z + _width)),
                AddVertex(new Vector3(x + _width, y - Height, z + _width)),
                AddVertex(new Vector3(x + _width, y - Height, z)),
            };
            AddTriangle(new Triangle(indexes[0], indexes[1], indexes[2]));
            AddTriangle(new Triangle(indexes[0], indexes[2], indexes[3]));
            AddTriangle(new Triangle(indexes[4], indexes[0], indexes[3]));
            AddTriangle(new Triangle(indexes[4], indexes[3], indexes[7]));
            AddTriangle(new Triangle(indexes[7], indexes[3], indexes[6]));
            AddTriangle(new Triangle(indexes[6], indexes[3], indexes[2]));
            AddTriangle(new Triangle(indexes[6], indexes[2], indexes[5]));
            AddTriangle(new Triangle(indexes[5], indexes[2], indexes[1]));
            AddTriangle(new Triangle(indexes[4], indexes[5], indexes[0]));
            AddTriangle(new Triangle(indexes[0], indexes[5], indexes[1]));
        }

        void RemovePoly(Vector3 position)
        {
            float x = position.x;
            float y = position.y;
            float z = position.z;
            // This uses AddVertex rather than FindIndex, so a box whose vertices were never added
            // still gets valid indices.
            int[] indexes = new int[] {
                AddVertex(new Vector3(x, y, z)),
                AddVertex(new Vector3(x, y, z + _width)),
                AddVertex(new Vector3(x + _width, y, z + _width)),
                AddVertex(new Vector3(x + _width, y, z)),
                AddVertex(new Vector3(x, y - Height, z)),
                AddVertex(new Vector3(x, y - Height, z + _width)),
                AddVertex(new Vector3(x + _width, y - Height, z + _width)),
                AddVertex(new Vector3(x + _width, y - Height, z)),
            };
            RemoveTriangle(new Triangle(indexes[0], indexes[1], indexes[2]));
            RemoveTriangle(new Triangle(indexes[0], indexes[2], indexes[3]));
            RemoveTriangle(new Triangle(indexes[4], indexes[0], indexes[3]));
            RemoveTriangle(new Triangle(indexes[4], indexes[3], indexes[7]));
            RemoveTriangle(new Triangle(indexes[7], indexes[3], indexes[6]));
            RemoveTriangle(new Triangle(indexes[6], indexes[3], indexes[2]));
            RemoveTriangle(new Triangle(indexes[6], indexes[2], indexes[5]));
            RemoveTriangle(new Triangle(indexes[5], indexes[2], indexes[1]));
            RemoveTriangle(new Triangle(indexes[4], indexes[5], indexes[0]));
            RemoveTriangle(new Triangle(indexes[0], indexes[5], indexes[1]));
        }

        void AddCube(Vector3 position)
        {
            for (int x = 0; x < SubDivide; x++)
            {
                for (int z = 0; z < SubDivide; z++)
                {
                    AddPoly(new Vector3(position.x + _width * x, position.y, position.z + _width * z));
                }
            }
        }

        void RemoveCube(Vector3 position)
        {
            for (int x = 0; x < SubDivide; x++)
            {
                for (int z = 0; z < SubDivide; z++)
                {
                    RemovePoly(new Vector3(position.x + _width * x, position.y, position.z + _width * z));
                }
            }
        }

        void GenerateMesh()
        {
            // Needs a MeshFilter on this object. Vertices are assigned before triangles so that
            // every new triangle index is within the vertex array's range when the triangles are
            // set.
            Mesh mesh = GetComponent<MeshFilter>().mesh;
            mesh.vertices = GetVertices();
            mesh.triangles = GetTriangles();
        }

        int[] GetTriangles()
        {
            int[] triangles = new int[_triangleList.Count * 3];
            int index = 0;
            foreach (Triangle tri in _triangleList)
            {
                triangles[index++] = tri.X;
                triangles[index++] = tri.Y;
                triangles[index++] = tri.Z;
            }
            return triangles;
        }

        Vector3[] GetVertices()
        {
            // Each vertex's key is used directly as its array slot. This works because the keys
            // run contiguously from 0 to Count - 1.
            Vector3[] vertices = new Vector3[_vertexDictionary.Count];
            foreach (KeyValuePair<int, Vector3> kvp in _vertexDictionary)
            {
                vertices[kvp.Key] = kvp.Value;
            }
            return vertices;
        }
    }
}
