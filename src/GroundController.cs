/*
 * Builds an endless corridor along z by placing room prefabs end to end ahead of this object and
 * destroying rooms that lie fully behind it. Start picks one of three themes from StartGame.Patch.
 * It copies two prefabs from patches into availableRooms slots 0 and 1, shows the matching
 * wallpaper and sizes the window. On each FixedUpdate, GenerateRoomIfRequired measures the current
 * rooms and culls old ones. Unless a room already starts beyond the window, it has AddRoom append
 * a new room whose start meets the farthest end.
 */
using UnityEngine;
using System.Collections.Generic;

public class GroundController : MonoBehaviour {

	public List<GameObject> patches;
	public List<GameObject> currentPatches;
	public GameObject[] availableRooms;
	public List<GameObject> currentRooms;
	public List<GameObject> Wallpaper;

	private float screenWidthInPoints;

	/// <summary>
	/// Counts rooms placed since the last slot-1 room, which drives AddRoom's choice.
	/// </summary>
	int roomCount;

	void AddRoom(float farthestRoomEndZ) {

		int randomRoomIndex = Random.Range(0, availableRooms.Length);
		// The result is always the counter's choice, in the sequence 0,0,0,1, then 0,0,1
		// repeating, because roomCount restarts at 0 and is then incremented.
		if (roomCount >= 3) {
			randomRoomIndex = 1;
			roomCount = 0;
		} else {
			randomRoomIndex = 0;
		}
		GameObject room = (GameObject)Instantiate(availableRooms[randomRoomIndex]);

		// A room's length is the z scale of its child named floor, so every prefab needs that
		// child because Find returns null otherwise.
		float roomWidth = room.transform.Find("floor").localScale.z;

		// Example: a farthest end of 30 and a length of 20 give a center of 40, so the room spans
		// 30 to 50 and touches the previous one.
		float roomCenter = farthestRoomEndZ + roomWidth * 0.5f;

		room.transform.position = new Vector3(0, 0, roomCenter);

		currentRooms.Add(room);

		roomCount++;
	}
	void GenerateRoomIfRequired() {
		List<GameObject> roomsToRemove = new List<GameObject>();

		bool addRooms = true;

		float playerZ = transform.position.z;

		float removeRoomZ = playerZ - screenWidthInPoints;
		float addRoomZ = playerZ + screenWidthInPoints;
		float farthestRoomEndZ = 0;

		foreach(var room in currentRooms) {
			float roomWidth = room.transform.Find("floor").localScale.z;
			float roomStartZ = room.transform.position.z - (roomWidth * 0.5f);
			float roomEndZ = roomStartZ + roomWidth;

			// One room starting past the window is enough to stop adding during this step.
			if (roomStartZ > addRoomZ) {
				addRooms = false;
			}

			if (roomEndZ < removeRoomZ) {
				roomsToRemove.Add(room);
			}

			// The running maximum starts at 0, so the first room begins at z 0 when the list is
			// empty.
			farthestRoomEndZ = Mathf.Max(farthestRoomEndZ, roomEndZ);
		}

		foreach(var room in roomsToRemove) {
			currentRooms.Remove(room);
			Destroy(room);
		}

		if (addRooms) {
			AddRoom(farthestRoomEndZ);
		}
	}
	void Start() {

		float height = 20.0f * Camera.main.orthographicSize;
		screenWidthInPoints = height * Camera.main.aspect;

		// The patches entry at the theme's own index is activated before the theme's prefabs are
		// copied.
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
			// The third theme uses a window four times as wide, 80 rather than 20 times the camera
			// size.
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
