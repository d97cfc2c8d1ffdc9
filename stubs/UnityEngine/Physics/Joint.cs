// Stand-in for UnityEngine.Joint, SpringJoint and ConfigurableJoint. Only the spring acts: at each
// fixed step PhysicsWorld pulls the connected body's anchor toward this joint's anchor with force
// spring * stretch (less damper * closing speed), and pushes this object's body back if it is dynamic.
namespace UnityEngine
{
    public class Joint : Component
    {
        public Rigidbody connectedBody { get; set; }
        public Vector3 anchor { get; set; }
        /// <summary>In the connected body's local space.</summary>
        public Vector3 connectedAnchor { get; set; }
    }

    public class SpringJoint : Joint
    {
        public float spring { get; set; } = 10f;
        public float damper { get; set; } = 0.2f;

        public SpringJoint() { PhysicsWorld.Add(this); }
    }

    /// <summary>Holds nothing: the ragdoll's parts move on their own until the joint is destroyed.</summary>
    public class ConfigurableJoint : Joint { }
}
