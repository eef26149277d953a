/*
 * Mirrors a UI graphic's mesh horizontally, vertically or both about the centre of its
 * RectTransform. The Graphic runs it as a mesh modifier when it rebuilds its vertices.
 */
namespace UnityEngine.UI.Extensions
{
    [RequireComponent(typeof(RectTransform))]
    [RequireComponent(typeof(Graphic))]
    [DisallowMultipleComponent]
    [AddComponentMenu("UI/Effects/Extensions/Flippable")]
    public class UIFlippable : MonoBehaviour, IMeshModifier
    {
        [SerializeField]
        private bool m_Horizontal = false;
        [SerializeField]
        private bool m_Veritical = false;

        public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }

        public bool vertical { get { return m_Veritical; } set { m_Veritical = value; } }

        protected void OnValidate()
        {
            // Marks the vertices dirty so that toggling a flag in the Inspector rebuilds the mesh
            // and reapplies the flip.
            GetComponent<Graphic>().SetVerticesDirty();
        }

        public void ModifyMesh(VertexHelper verts)
        {
            RectTransform rt = transform as RectTransform;
            for (int i = 0; i < verts.currentVertCount; i++)
            {
                // Each flipped coordinate becomes 2·centre − value: with the rect centre at 0, a
                // vertex at x = 30 moves to −30. An axis whose flag is off stays unchanged.
                UIVertex uiVertex = new UIVertex();
                verts.PopulateUIVertex(ref uiVertex, i);
                // Modify positions

                uiVertex.position = new Vector3(
                    m_Horizontal ? (uiVertex.position.x + (rt.rect.center.x - uiVertex.position.x) * 2) : uiVertex.position.x,
                    m_Veritical ? (uiVertex.position.y + (rt.rect.center.y - uiVertex.position.y) * 2) : uiVertex.position.y,
                    uiVertex.position.z
                );

                // Apply
                verts.SetUIVertex(uiVertex, i);
            }
        }
        /// <summary>
        /// This overload leaves the mesh as it is; only the VertexHelper path flips.
        /// </summary>
        public void ModifyMesh(Mesh mesh)
        {
        }
    }
}
