/*
 * Spawns pickup prefabs ahead of the object this script sits on and destroys those left behind. It
 * keeps them inside a window that reaches screenWidthInPoints on each side of that object's z
 * position. Start sizes the window from the main orthographic camera. FixedUpdate then calls
 * GenerateObjectsIfRequired, which culls old pickups from the objects list and asks AddObject for
 * at most one new pickup past the farthest one.
 */
using UnityEngine;
using System.Collections.Generic;

public class FuelController : MonoBehaviour
{

	public GameObject[] availableObjects;
	public List<GameObject> objects;

	private float screenWidthInPoints;

	public float objectsMinDistance = 500f;
	public float objectsMaxDistance = 500f;

	public float objectsMinZ = -1.4f;
	public float objectsMaxZ = 1.4f;

	public float objectsMinRotation = -45f;
	public float objectsMaxRotation = 45.0f;

	void AddObject(float lastObjectZ)
	{
		int randomIndex = Random.Range(0, availableObjects.Length);
		GameObject obj = Instantiate(availableObjects[randomIndex]) as GameObject;

		// farthestObjectZ is 0 when the list is empty, so the first pickup lands one gap past z =
		// 0. With min and max both 500, every gap is exactly 500.
		float objectZ = lastObjectZ + Random.Range(objectsMinDistance, objectsMaxDistance);
		// objectsMinZ and objectsMaxZ bound the sideways x coordinate, not z.
		float randomX = Random.Range(objectsMinZ, objectsMaxZ);

		obj.transform.position = new Vector3(randomX, 0.03f, objectZ);

		objects.Add(obj);

	}

	void GenerateObjectsIfRequired()
	{
		float playerZ = transform.position.z;
		float removeObjectsZ = playerZ - screenWidthInPoints;
		float addObjectsZ = playerZ + screenWidthInPoints;
		float farthestObjectZ = 0f;

		List<GameObject> objectsToRemove = new List<GameObject>();

		foreach (var obj in objects)
		{
			float objZ = obj.transform.position.z;

			farthestObjectZ = Mathf.Max(farthestObjectZ, objZ);

			if (objZ < removeObjectsZ)
			{
				objectsToRemove.Add(obj);
			}
		}

		// Removal happens in a second pass because changing a List inside its own foreach throws.
		foreach (var obj in objectsToRemove)
		{
			objects.Remove(obj);
			Destroy(obj);
		}

		// Only one pickup is added per call, so a large gap is filled over several physics steps.
		if (farthestObjectZ < addObjectsZ)
		{
			AddObject(farthestObjectZ);
		}

	}

	void Start()
	{

		// Example: orthographicSize 5 and aspect 1.6 give 200 * 1.6 = 320 units on each side of
		// the player.
		float height = 40.0f * Camera.main.orthographicSize;
		screenWidthInPoints = height * Camera.main.aspect;

	}

	void FixedUpdate()
	{

		// Spawning runs in fuel mode or on odd career levels, so level 3 spawns and level 2 does
		// not.
		if (StartGame.currentMode == "fuel" || (StartGame.currentMode == "career" && StartGame.currentlevel%2!=0) ) {
			GenerateObjectsIfRequired ();
		}

	}
       
}
