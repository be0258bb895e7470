// Stand-in for Unity's asset types: blank placeholders, since no art is shipped.
namespace UnityEngine
{
	public class Texture : Object { }

	public class Sprite : Object
	{
		public Bounds bounds { get { return new Bounds(Vector3.zero, Vector3.one); } }
	}

	public class AnimationClip : Object
	{
		public float length { get; set; } = 1f;
	}
}
