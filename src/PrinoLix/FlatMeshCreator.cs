/*
 * Builds a flat Unity mesh made of a grid of equal quads for showing a texture. CreateMesh works
 * out the grid size from MeshParameters and fills the vertex, normal, colour and UV arrays four
 * vertices per quad, row by row. It then adds two triangles per quad and reports the size that the
 * whole grid covers. MeshParameters is the serializable input that callers fill in.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PrinoLix
{
    // I quickly hacked this together, and it only works on non-transparent textures
    // in their raw size. So it's basically all but broken right now
    public class FlatMeshCreator
    {
        // Will return max width and height of texture res covered in the mesh to
        // resOut
        public static Mesh CreateMesh(MeshParameters meshParams, out Vector2Int resOut)
        {
            Vector2 meshSize = meshParams._meshSize;
            Vector2 quadSize = meshParams._quadSize;
            Vector2? textureSize = meshParams._textureSize;
            Vector3 xAxis = meshParams._xAxis;
            Vector3 yAxis = meshParams._yAxis;

            Mesh mesh = new Mesh();
            // Partial quads round up, so the grid can be larger than meshSize: a 100x50 mesh with
            // 32x32 quads gives 4x2 quads.
            Vector2 numQuads = new Vector2(Mathf.Ceil(meshSize.x/quadSize.x),
                                        Mathf.Ceil(meshSize.y/quadSize.y));

            // A zero mesh dimension gives no quads, so an empty Mesh is returned with a zero
            // resolution.
            if (numQuads.x == 0 || numQuads.y == 0)
            {
                resOut = new Vector2Int(0, 0);
                return mesh;
            }

			// Centres the rounded-up grid on the origin: 4x2 quads of 32 start at (-64, -32).
			Vector3 vertexStart = new Vector3(-numQuads.x * quadSize.x / 2.0f,
                                              -numQuads.y * quadSize.y / 2.0f,
                                               0.0f);
            Vector3 vertexStep = new Vector3(quadSize.x, quadSize.y, 0.0f);
            // Four unshared vertices per quad, so 4x2 quads need 32 entries in every per-vertex
            // array.
            Vector3[] newVerts = new Vector3[(int)(numQuads.x * numQuads.y * 4)];
            Vector3[] newNorms = new Vector3[newVerts.Length];
            Color[] newColors = new Color[newVerts.Length];

            Vector2 textureClipping = new Vector2(1.0f, 1.0f);
            Vector2 textureStep = new Vector2(1.0f / numQuads.x, 1.0f / numQuads.y);
            Vector2[] newUvs = new Vector2[newVerts.Length];

            if (textureSize != null)
            {
                // Clipping is the covered size over the texture size, and each quad's UV step is
                // capped by it: 128 over a 256 texture gives 0.5, so the step stays min(1/4, 0.5)
                // = 0.25.
                textureClipping.x = numQuads.x * quadSize.x / ((Vector2)textureSize).x;
                textureClipping.y = numQuads.y * quadSize.y / ((Vector2)textureSize).y;
                textureStep.x = Mathf.Min(textureStep.x, textureClipping.x);
                textureStep.y = Mathf.Min(textureStep.y, textureClipping.y);
            }

            Vector3 topLeft = vertexStart;
            Vector3 vertPos = topLeft;

            Vector3 xvs = xAxis * quadSize.x;
            Vector3 yvs = yAxis * quadSize.y;

            Vector2 uvZero = new Vector2(0.0f, 0.0f);
            Vector2 uvTopLeft = uvZero;
            Vector2 uvTopRight = new Vector2(textureStep.x, 0.0f);
            Vector2 uvBottomLeft = new Vector2(0.0f, textureStep.y);
            Vector2 uvBottomRight = new Vector2(textureStep.x, textureStep.y);

            int vertIdx = 0, row = 0, col = 0;
            for (; row < numQuads.y; row++)
            {
                for (col = 0; col < numQuads.x; col++)
                {
                    // With xAxis right and yAxis up, the cross product is +z, so the normal points
                    // along -z.
                    Vector3 norm = -Vector3.Cross(xvs, yvs);

                    // The vertices are written in the order vertPos, +x edge, +y edge and the far
                    // corner, which the index pattern below relies on.
                    newVerts[vertIdx] = vertPos;
                    newNorms[vertIdx] = norm;
                    newColors[vertIdx] = Color.white;

                    newUvs[vertIdx] = uvTopLeft;
                    vertIdx++;

                    newVerts[vertIdx] = vertPos + xvs;
                    newNorms[vertIdx] = norm;
                    newColors[vertIdx] = Color.white;

                    newUvs[vertIdx] = uvTopRight;
                    vertIdx++;

                    newVerts[vertIdx] = vertPos + yvs;
                    newNorms[vertIdx] = norm;
                    newColors[vertIdx] = Color.white;

                    newUvs[vertIdx] = uvBottomLeft;
                    vertIdx++;

                    newVerts[vertIdx] = vertPos + xvs + yvs;
                    newNorms[vertIdx] = norm;
                    newColors[vertIdx] = Color.white;

                    newUvs[vertIdx] = uvBottomRight;
                    vertIdx++;

                    vertPos += quadSize.x * xAxis;

                    uvTopLeft += new Vector2(textureStep.x, 0.0f);
                    uvTopRight += new Vector2(textureStep.x, 0.0f);
                    uvBottomLeft += new Vector2(textureStep.x, 0.0f);
                    uvBottomRight += new Vector2(textureStep.x, 0.0f);
                }

                // The next row starts one quad height along -yAxis. U resets to the first column,
                // and V advances by one step.
                topLeft -= (yAxis * quadSize.y);
                vertPos = topLeft;
                uvTopLeft = new Vector2(uvZero.x, uvTopLeft.y + textureStep.y);
                uvTopRight = new Vector2(textureStep.x, uvTopRight.y + textureStep.y);
                uvBottomLeft = new Vector2(uvZero.x, uvBottomLeft.y + textureStep.y);
                uvBottomRight = new Vector2(textureStep.x, uvBottomRight.y + textureStep.y);
            }

            mesh.vertices = newVerts;
            mesh.normals = newNorms;
            mesh.colors = newColors;
            mesh.uv = newUvs;

            List<int> newIndices = new List<int>();

            vertIdx = 0;
            int maxIdx = (int)(numQuads.x * numQuads.y * 4);
            while (vertIdx < maxIdx)
            {
                // Tri1
                newIndices.Add(vertIdx);
                // Triangles 0,1,2 and 2,1,3 share the 1-2 diagonal and keep the same winding.
                newIndices.Add(vertIdx + 1);
                newIndices.Add(vertIdx + 2);

                // Tri2
                newIndices.Add(vertIdx + 2);
                newIndices.Add(vertIdx + 1);
                newIndices.Add(vertIdx + 3);

                vertIdx += 4;
            }

            mesh.SetIndices(newIndices.ToArray(), MeshTopology.Triangles, 0);

            // The full grid size is truncated to ints, so 4x2 quads of 32 report 128x64.
            resOut = new Vector2Int((int)(numQuads.x * quadSize.x),
                                    (int)(numQuads.y * quadSize.y));

            return mesh;
        }

        /// <summary>
        /// Serializable so that the inspector can edit and save the parameters.
        /// </summary>
        [System.Serializable]
        public class MeshParameters
        {
            public Vector2 _meshSize;
            public Vector2 _quadSize;
            public Vector2 _textureSize;
            public Vector3 _xAxis;
            public Vector3 _yAxis;
        }
    }
}
