/*
 * Base class for mesh effects on a UI Text that reshape individual letters. ModifyMesh takes the
 * triangle stream, and ModifyVertices gives a subclass the four corners of each visible character.
 * The calls run in order: BeforeChangeVertex, then OnChangeVertex for each character index, then
 * AfterChangeVertex. The edited corners are then written back as two triangles per character.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace BelteMex.GraphicTool
{
    [RequireComponent(typeof(Text))]
    public abstract class TextEffect : BaseMeshEffect
    {
        public abstract void BeforeChangeVertex(int charCount);
        public abstract void OnChangeVertex(int index,
            ref UIVertex lb, ref UIVertex lt, ref UIVertex rt, ref UIVertex rb);
        public abstract void AfterChangeVertex(int charCount);

        public override void ModifyMesh(VertexHelper vertexHelper)
        {
            if (!IsActive())
            {
                return;
            }

            List<UIVertex> verts = new List<UIVertex>(vertexHelper.currentVertCount);
            vertexHelper.GetUIVertexStream(verts);

            ModifyVertices(verts);
            // The original vertices must be cleared before the edited stream is added back, or
            // both would be drawn.
            vertexHelper.Clear();
            vertexHelper.AddUIVertexTriangleStream(verts);
        }

        private void ModifyVertices(List<UIVertex> verts)
        {
            Text t = GetComponent<Text>();
            TextGenerator generator = t.cachedTextGenerator;
            int charCount = generator.characterCountVisible;

            BeforeChangeVertex(charCount);

            for (int i = 0; i < charCount; i++)
            {
                // Each character has six stream vertices, two triangles sharing corners. Character
                // 2, for example, uses indices 12 to 17. Index 3 repeats 2 and index 5 repeats 0,
                // so writing rt and lb back to both keeps the triangles joined.
                int first = i * 6;

                var lb = verts[first];//left bottom
                var lt = verts[first+1];//left top
                var rt = verts[first+2];//right top
                var rb = verts[first+4];//right bottom

                OnChangeVertex(i, ref lb, ref lt, ref rt, ref rb);

                verts[first] = lb;
                verts[first+1] = lt;
                verts[first+2] = rt;
                verts[first+3] = rt;
                verts[first+4] = rb;
                verts[first+5] = lb;
            }

            AfterChangeVertex(charCount);
        }
    }
}
