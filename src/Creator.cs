/*
 * Keeps one scene-wide instance and offers static helpers that spawn a prefab copy or a new sprite
 * object at a world position. Both helpers can attach the new object under a parent. The prefab
 * helper can also schedule the copy's destruction.
 */
using UnityEngine;


public class Creator : MonoBehaviour {

	public static Creator Instance;

	void Awake ()
	{
		// A later copy destroys its whole GameObject, so the first Creator to wake stays as
		// Instance.
		if (Instance) {
			Destroy (gameObject);
			return;
		}

		Instance = this;
	}

	internal static GameObject InstantiatePrefabAtPosition(GameObject prefab, Transform parent, Vector3 position, float destroyTime)
	{
		if (!prefab) {
			return null;
		}

		var instance = Instantiate (prefab, position, Quaternion.identity);

		if (parent) {
			// Assigning parent keeps the world scale, so setting localScale to the parent's world
			// scale first leaves the copy matching that scale after parenting.
			instance.transform.localScale = parent.lossyScale;
			instance.transform.parent = parent;
		}

		// A zero or negative destroyTime leaves the copy alive.
		if (destroyTime > 0) {
			Destroy (instance, destroyTime);
		}

		return instance;
	}

	internal static SpriteRenderer CreateSpriteAtPosition (Transform parent, Sprite sprite, Vector3 position, int sortingLayerID, int sortingOrder)
	{
		var gameObject = new GameObject ();

		if (parent) {
			gameObject.transform.localScale = parent.lossyScale;
			gameObject.transform.parent = parent;
		}

		gameObject.transform.position = position;

		SpriteRenderer spriteRenderer = gameObject.AddComponent<SpriteRenderer> ();
		spriteRenderer.sprite = sprite;
		spriteRenderer.sortingLayerID = sortingLayerID;
		spriteRenderer.sortingOrder = sortingOrder;

		return spriteRenderer;
	}

	/// <summary>
	/// Builds the sprite with the other overload, then swaps in the material only when both
	/// renderer and material exist; a null material keeps the default one.
	/// </summary>
	internal static SpriteRenderer CreateSpriteAtPosition (Transform parent, Sprite sprite, Material material, Vector3 position, int sortingLayerID, int sortingOrder)
	{
		var spriteRenderer = CreateSpriteAtPosition (parent, sprite, position, sortingLayerID, sortingOrder);
		if (spriteRenderer && material) {
			spriteRenderer.material = material;
		}
		return spriteRenderer;
	}

}
