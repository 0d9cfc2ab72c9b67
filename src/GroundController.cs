using UnityEngine;
using System.Collections.Generic;

public class GroundController : MonoBehaviour {

	public List<GameObject> patches;
	public List<GameObject> currentPatches;
	public GameObject[] availableRooms;
	public List<GameObject> currentRooms;
	public List<GameObject> Wallpaper;

	private float screenWidthInPoints;

	int i;

	void AddRoom(float farhtestRoomEndX) {

		int randomRoomIndex = Random.Range(0, availableRooms.Length);
		// The result is always the counter's choice, in the sequence 0,0,0,1, then 0,0,1
		// repeating, because i restarts at 0 and is then incremented.
		if (i >= 3) {
			randomRoomIndex = 1;
			i = 0;
		} else {
			randomRoomIndex = 0;
		}
		GameObject room = (GameObject)Instantiate(availableRooms[randomRoomIndex]);

		// Each segment prefab needs a child named "floor", whose z scale is taken as the segment
		// length.
		float roomWidth = room.transform.Find("floor").localScale.z;

		// Centring half a length past the current end makes the new segment start exactly where
		// the last one ends.
		float roomCenter = farhtestRoomEndX + roomWidth * 0.5f;

		room.transform.position = new Vector3(0, 0, roomCenter);

		currentRooms.Add(room);

		i++;
	}
	void GenerateRoomIfRequired() {
		List<GameObject> roomsToRemove = new List<GameObject>();

		bool addRooms = true;

		float playerZ = transform.position.z;

		float removeRoomX = playerZ - screenWidthInPoints;
		float addRoomX = playerZ + screenWidthInPoints;
		// With no segments, the first one starts at z = 0.
		float farhtestRoomEndX = 0;

		foreach(var room in currentRooms) {
			float roomWidth = room.transform.Find("floor").localScale.z;
			float roomStartX = room.transform.position.z - (roomWidth * 0.5f);
			float roomEndX = roomStartX + roomWidth;

			if (roomStartX > addRoomX) {
				addRooms = false;
			}

			if (roomEndX < removeRoomX) {
				roomsToRemove.Add(room);
			}

			farhtestRoomEndX = Mathf.Max(farhtestRoomEndX, roomEndX);
		}

		foreach(var room in roomsToRemove) {
			currentRooms.Remove(room);
			Destroy(room);
		}

		if (addRooms) {
			AddRoom(farhtestRoomEndX);
		}
	}
	void Start() {

		// With orthographicSize 5 and aspect 0.5625 this gives 100 * 0.5625 = 56.25 units.
		float height = 20.0f * Camera.main.orthographicSize;
		screenWidthInPoints = height * Camera.main.aspect;

		// Patch must be 0, 1 or 2. Each value picks a pair of prefabs and a wallpaper, and this
		// overwrites whatever is in availableRooms slots 0 and 1.
		patches [StartGame.Patch].SetActive (true);

		if (StartGame.Patch == 0) {
			currentPatches [0].SetActive (true);
			availableRooms [0] = patches [0];
			availableRooms [1] = patches [1];

			Wallpaper [0].SetActive (true);
			Wallpaper [1].SetActive (false);
			Wallpaper [2].SetActive (false);
		} else if (StartGame.Patch == 1) {
			currentPatches [1].SetActive (true);
			availableRooms [0] = patches [2];
			availableRooms [1] = patches [3];

			Wallpaper [0].SetActive (false);
			Wallpaper [1].SetActive (true);
			Wallpaper [2].SetActive (false);

		} else {
			currentPatches [2].SetActive (true);
			availableRooms [0] = patches [4];
			availableRooms [1] = patches [5];
			// This theme looks four times as far ahead and behind, 225 units in the same example.
			height = 80.0f * Camera.main.orthographicSize;
			screenWidthInPoints = height * Camera.main.aspect;

			Wallpaper [0].SetActive (false);
			Wallpaper [1].SetActive (false);
			Wallpaper [2].SetActive (true);
		}
	}
	void FixedUpdate() {
		GenerateRoomIfRequired();
	}
}
