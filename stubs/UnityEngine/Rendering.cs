// Stand-in for the Unity engine's renderers, camera and 2D colliders: nothing is drawn; a renderer
// is a box that whoever builds the object sets (missing art is a blank box), and the camera is
// orthographic only.
using System.Collections.Generic;

namespace UnityEngine
{
	public class MaterialPropertyBlock
	{
		Dictionary<string, float> floats = new Dictionary<string, float>();
		Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();

		public void SetFloat(string name, float value) => floats[name] = value;

		public float GetFloat(string name) => floats.GetValueOrDefault(name);

		public void SetVector(string name, Vector4 value) => vectors[name] = value;

		public Vector4 GetVector(string name) => vectors.GetValueOrDefault(name);

		internal void CopyTo(MaterialPropertyBlock other)
		{
			other.floats = new Dictionary<string, float>(floats);
			other.vectors = new Dictionary<string, Vector4>(vectors);
		}
	}

	public class Renderer : Component
	{
		readonly MaterialPropertyBlock properties = new MaterialPropertyBlock();

		public Bounds localBounds;

		public int sortingLayerID;

		/// <summary>
		/// The local box at the transform's position; as in Unity, an inactive renderer reports
		/// no bounds.
		/// </summary>
		public Bounds bounds => gameObject.activeInHierarchy ? new Bounds(transform.position + localBounds.center, localBounds.size) : default;

		public void GetPropertyBlock(MaterialPropertyBlock dest) => properties.CopyTo(dest);

		public void SetPropertyBlock(MaterialPropertyBlock source) => source.CopyTo(properties);
	}

	public class MeshRenderer : Renderer
	{
	}

	public abstract class Collider2D : Component
	{
		public abstract bool OverlapPoint(Vector2 point);
	}

	public class PolygonCollider2D : Collider2D
	{
		// Relative to the collider's transform.
		public Vector2[] points = new Vector2[0];

		public override bool OverlapPoint(Vector2 point)
		{
			Vector2 p = point - (Vector2)transform.position;
			bool inside = false;
			for(int i = 0, j = points.Length - 1; i < points.Length; j = i++)
			{
				Vector2 a = points[i], b = points[j];
				if((a.y > p.y) != (b.y > p.y) && p.x < (b.x - a.x) * (p.y - a.y) / (b.y - a.y) + a.x)
				{
					inside = !inside;
				}
			}
			return inside;
		}
	}

	/// <summary>
	/// Orthographic: orthographicSize is half the view height in world units, and the aspect is
	/// the screen's.
	/// </summary>
	public class Camera : Component
	{
		public float orthographicSize = 5;

		public Vector3 ViewportToWorldPoint(Vector3 point)
		{
			float height = orthographicSize * 2;
			float width = height * Screen.width / Screen.height;
			Vector3 center = transform.position;
			return new Vector3(center.x + (point.x - .5f) * width, center.y + (point.y - .5f) * height, center.z + point.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 point)
		{
			return ViewportToWorldPoint(new Vector3(point.x / Screen.width, point.y / Screen.height, point.z));
		}
	}
}
