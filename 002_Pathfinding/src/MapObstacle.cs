/*
 * Marks a box obstacle. At runtime it removes its own SpriteRenderer so it is not drawn, and in
 * the scene view it outlines its BoxCollider2D in cyan at the collider offset.
 */
using UnityEngine;

public class MapObstacle : MonoBehaviour
{
	void Start ()
    {
        SpriteRenderer renderer = this.GetComponent<SpriteRenderer>();
        if (renderer != null)
        {
            Destroy(renderer);
        }

    }
	
	void Update ()
    {
		
	}

    private void OnDrawGizmos()
    {
        BoxCollider2D col = this.GetComponent<BoxCollider2D>();
        if (col != null)
        {
            Vector2 offset = (Vector2)this.transform.position;
            offset.x = offset.x + col.offset.x;
            offset.y = offset.y + col.offset.y;

            Gizmos.color = Color.cyan;
            Gizmos.DrawWireCube(offset, col.size);
        }
    }
}
