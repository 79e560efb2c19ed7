/*
 * Mesh effect that replaces a Simple Image's quad with the sprite's own polygon mesh. Each sprite
 * vertex is normalised against the sprite bounds and mapped into the rectangle spanned by the
 * quad's opposite corners. It keeps the sprite UVs and the image colour, then rebuilds the mesh
 * from the sprite's triangle list. Non-Simple images, missing sprites, sprites with exactly six
 * indices and meshes without four vertices are left unchanged.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    [AddComponentMenu("UI/Effects/PolygonImage", 16)]
    [RequireComponent(typeof(Image))]
    public class PolygonImage : BaseMeshEffect
    {
        protected PolygonImage() { }

        public override void ModifyMesh(VertexHelper vh)
        {
            var image = GetComponent<Image>();
            // SliceされたSprite
            if (image.type != Image.Type.Simple) return;
            var overrideSprite = image.overrideSprite;
            // 入力Spriteがない
            if (overrideSprite == null) return;
            // 平面が含んでいる三角形の数
            if (overrideSprite.triangles.Length == 6) return;
            // 4隅のVertexが無い場合
            if (vh.currentVertCount != 4) return;
            // Canvasが四隅の座標を計算しているので、その結果を取得する
            UIVertex vertex;
            vertex = new UIVertex();
            // Quad vertices 0 and 2 are read as opposite corners, and their positions bound the
            // output rectangle.
            vh.PopulateUIVertex(ref vertex, 0);
            var leftBottom = vertex.position;
            vh.PopulateUIVertex(ref vertex, 2);
            var rightTop = vertex.position;

            const float margin = 0.5f;

            var vertices = new List<UIVertex>(overrideSprite.vertices.Length);
            var bounds = overrideSprite.bounds;
            var center = bounds.center;
            var ex = new Vector2(1f / bounds.size.x, 1f / bounds.size.y);
            // 大きさを正規化して、新しい頂点毎の各情報をリストに登録していく
            for (int i = 0; i < overrideSprite.vertices.Length; i++)
            {
                vertex = new UIVertex();
                // Subtracting the centre and dividing by the bounds size gives a range of -0.5 to
                // 0.5, and adding the margin shifts it to 0 to 1 for Lerp. Example: with bounds x
                // from -1 to 3, vertex x 3 gives (3-1)/4+0.5 = 1, which is the right edge.
                var nx = (overrideSprite.vertices[i].x - center.x) * ex.x + margin;
                var ny = (overrideSprite.vertices[i].y - center.y) * ex.y + margin;
                vertex.position = new Vector2(
                    Mathf.Lerp(leftBottom.x, rightTop.x, nx),
                    Mathf.Lerp(leftBottom.y, rightTop.y, ny));
                vertex.color = image.color;
                vertex.uv0 = overrideSprite.uv[i];
                vertices.Add(vertex);
            }

            // 頂点インデックスを登録していく
            var triangles = new List<int>(overrideSprite.triangles.Length);
            for (int i = 0; i < overrideSprite.triangles.Length; i++)
            {
                triangles.Add(overrideSprite.triangles[i]);
            }
            vh.Clear();
            vh.AddUIVertexStream(vertices, triangles);
        }
    }
}
