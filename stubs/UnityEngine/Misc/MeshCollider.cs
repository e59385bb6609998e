// Stand-in for UnityEngine.MeshCollider: holds its mesh; collides as the base Collider does.
namespace UnityEngine
{
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
    }
}
