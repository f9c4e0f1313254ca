/*
 * Follows the mouse in a room editor scene and turns mouse and key input into block placement,
 * removal, undo, zip lines, test rooms, a test player and saving to file. Update runs every frame:
 * it moves the cursor to the mouse, starts a click coroutine while a button is held, handles undo,
 * then runs the Check methods in turn and saves on "o". Left-click coroutines share
 * _isDraggingField and _currentFieldCorner to build one scaled region per press, and the collision
 * callbacks keep _currentlyOverBlock for right-click removal. Placements and removals are pushed
 * onto _undoStack, and placed objects end up under the "Blocks" object created in Start, which
 * saving and RoomWidthGetter read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using block;
using core;
using extensions;
using floor;
using player;
using UnityEngine;

namespace editor
{
	public class Cursor : MonoBehaviour
	{
		/// <summary>
		/// The press corner of the region being dragged; read only while _isDraggingField is set.
		/// </summary>
		private Vector3 _currentFieldCorner = Vector3.zero;
		/// <summary>
		/// Set by the first left-click coroutine of a press and cleared once its region is built,
		/// so the coroutines that Update starts on every held frame don't place more blocks.
		/// </summary>
		private bool _isDraggingField = false;
		/// <summary>
		/// Holds both placements (isCreate true) and removals; undo pops one item per key press.
		/// </summary>
		private Stack<UndoRedoItem> _undoStack = new Stack<UndoRedoItem>();
		public bool shouldClampToGrid = false;
		/// <summary>
		/// The block the cursor collider last entered; right click removes it, and left click
		/// places nothing while it carries the current type's tag.
		/// </summary>
		private GameObject _currentlyOverBlock = null;

		public Camera mainCamera;
		public GameObject mainCameraObject;

		/// <summary>
		/// Zip line container that new points join until a right click finishes it; null means the
		/// next point starts a new container.
		/// </summary>
		private GameObject _currentZipLine;
		private GameObject _zipLinePrefab;

		public GUIText currentTypeOutputText;
		private BlockTypes _currentType;

		private GameObject _blockContainer;

		private Difficulty _floorDifficulty;
		public GUIText currentDifficultyOutputText;

		private GameObject _leftRoom;
		private GameObject _rightRoom;

		public GUIText entranceOutputText;
		public GUIText exitOutputText;

		private RoomTransitionHeight _entranceHeight;
		private RoomTransitionHeight _exitHeight;

		/// <summary>
		/// Set after the click coroutine is started, so the coroutine of the first held frame still
		/// sees false and those of later frames see true; zip line placement uses this to add one
		/// point per press.
		/// </summary>
		private bool _isMouseAlreadyDown = false;
		/// <summary>
		/// Makes held undo input pop only one item until the axis returns to zero.
		/// </summary>
		private bool _didJustUndo = false;

		#region Unity methods

		private void Start ()
		{
			_zipLinePrefab = Resources.Load("Prefabs/RoomEditor/ZipLineContainer") as GameObject;
			// Container for edited objects; RoomWidthGetter finds it by this name and saving reads
			// its children.
			_blockContainer = new GameObject("Blocks");
			_floorDifficulty = Game.CurrentDifficulty;
			FloorGenerator.ResetForRoomEditor(_floorDifficulty);

			const int numLivesToGive = 1000; //arbitrary
			for (int i = 0; i < numLivesToGive; ++i)
			{
				Lives.IncrementLives();
			}
		}

		public void Update ()
		{
			// The cursor always lies on the z = 0 plane.
			Vector3 newPos = mainCamera.ScreenToWorldPoint(Input.mousePosition);
			newPos = new Vector3(
				newPos.x,
				newPos.y,
				0
			);

			if (shouldClampToGrid)
			{
				// Flooring moves each coordinate down, negative ones too: (3.7, -1.2) becomes (3,
				// -2).
				newPos = new Vector3(Mathf.Floor(newPos.x), Mathf.Floor(newPos.y), 0);
			}

			transform.position = newPos;

			// A coroutine is started on every frame a button is held, not once per press; the
			// handlers rely on _isDraggingField, _isMouseAlreadyDown and _currentlyOverBlock to
			// act once.
			if (Input.GetMouseButton(0))
			{
				StartCoroutine(HandleLeftClick());
				_isMouseAlreadyDown = true;
			}
			else if (Input.GetMouseButton(1))
			{
				StartCoroutine(HandleRightClick());
				_isMouseAlreadyDown = true;
			}
			else
			{
				_isMouseAlreadyDown = false;
			}

			if (Input.GetAxis("EDITOR undo") != 0)
			{
				if (_didJustUndo == false)
				{
					if (_undoStack.Count > 0)
					{
						UndoRedoItem item = _undoStack.Pop();

						// Undoing a placement destroys the object; undoing a removal recreates the
						// recorded prefab at the recorded position under the container and pushes
						// it as a placement, so a later undo removes it again.
						if (item.isCreate == true)
						{
							Destroy(item.gameObject);
						}
						else
						{
							GameObject recreatedBlock = Instantiate(item.gameObjectPrefab, item.gameObjectPosition, Quaternion.identity) as GameObject;
							recreatedBlock.transform.parent = _blockContainer.transform;

							_undoStack.Push(new UndoRedoItem(true, recreatedBlock, BlockPrefabs.Get(recreatedBlock.tag)));
						}

						_didJustUndo = true;
					}
				}
			}
			else
			{
				_didJustUndo = false;
			}

			CheckForCameraMove(Time.deltaTime);
			CheckForTypeChange();
			CheckForChangeDifficulty();
			CheckForSpawningRooms();
			CheckForPlayerSpawn();
			CheckForEntranceExitChange();

			if (Input.GetKeyDown("o"))
			{
				// The file name is entrance height, exit height and the current file time joined
				// by dashes, ending in .txt.
				string time = string.Format(
					"{0}-{1}-{2}.txt",
					_entranceHeight,
					_exitHeight,
					DateTime.Now.ToFileTime()
				);

				Debug.Log("Output time! It's " + time);
				// GetComponentsInChildren includes the container's own Transform first, which
				// RemoveAt(0) drops; zip line points nested inside their containers are included
				// too.
				List<Transform> transforms = new List<Transform>(_blockContainer.GetComponentsInChildren<Transform>());
				transforms.RemoveAt(0);
				IEnumerable<GameObject> objs = transforms.Select(transform => transform.gameObject);
				// An empty difficulty list gives the saved file an empty difficulty prefix.
				Difficulty[] unusedDifficulties = {};

				// The header is the one ConvertTextToRoomInfo reads: width and both heights as
				// integers, split by underscores; the trailing newline leaves an empty line after
				// it, which reading skips.
				string header = 
					string.Format(
						"!{0}_{1}_{2}\n",
						RoomWidthGetter.GetRoomWidth(),
						(int)_entranceHeight,
						(int)_exitHeight);
				RoomIO.OutputRoomToFile(objs.ToList(), time, unusedDifficulties, header);
			}
		}

		public void OnCollisionEnter2D(Collision2D other)
		{
			// Only the most recently entered block is kept.
			_currentlyOverBlock = other.gameObject;
		}

		public void OnCollisionExit2D(Collision2D other)
		{
			// Clears only when leaving the stored block, so leaving an older overlapped block
			// keeps the newer one.
			if (_currentlyOverBlock == other.gameObject)
			{
				_currentlyOverBlock = null;
			}
		}

		#endregion

		#region Update checks

		private void CheckForCameraMove(float deltaTime)
		{
			const float cameraSpeed = 10.0f;
			// At full axis the camera moves 10 units per second horizontally and 5 vertically.
			float camx = Input.GetAxis("EDITOR camera");
			float camy = Input.GetAxis("EDITOR camera up");
			mainCameraObject.transform.Translate(
				camx * cameraSpeed * deltaTime,
				camy * (cameraSpeed / 2f) * deltaTime,
				0
			);

			if (Input.GetKeyDown("0"))
			{
				mainCameraObject.transform.position = new Vector3(0, 0, -30);
			}
		}

		private void CheckForTypeChange()
		{
			// Number keys 1 to 7 choose the block type for left click; the label is refreshed
			// every frame, pressed or not.
			if (Input.GetKeyDown("1"))
			{
				_currentType = BlockTypes.Normal;
			}
			else if (Input.GetKeyDown("2"))
			{
				_currentType = BlockTypes.WallJumpable;
			}
			else if (Input.GetKeyDown("3"))
			{
				_currentType = BlockTypes.Water;
			}
			else if (Input.GetKeyDown("4"))
			{
				_currentType = BlockTypes.MagneticFieldRegion;
			}
			else if (Input.GetKeyDown("5"))
			{
				_currentType = BlockTypes.FansRegion;
			}
			else if (Input.GetKeyDown("6"))
			{
				_currentType = BlockTypes.ZipLinePoint;
			}
			else if (Input.GetKeyDown("7"))
			{
				_currentType = BlockTypes.StarSpawner;
			}

			currentTypeOutputText.text =
				string.Format("Current type: {0}", _currentType.ToString());
		}

		private void CheckForEntranceExitChange()
		{
			if (Input.GetKeyDown(KeyCode.Keypad0) || Input.GetKeyDown(KeyCode.Z))
			{
				// XOR toggles the chosen height's bits, so pressing the same key twice restores
				// the previous value; the else-if chain takes one entrance key per frame, and the
				// exit keys below work the same way on _exitHeight.
				_entranceHeight = _entranceHeight ^ RoomTransitionHeight.Low;
			}
			else if (Input.GetKeyDown(KeyCode.Keypad1) || Input.GetKeyDown(KeyCode.X))
			{
				_entranceHeight = _entranceHeight ^ RoomTransitionHeight.MedLow;
			}
			else if (Input.GetKeyDown(KeyCode.Keypad4) || Input.GetKeyDown(KeyCode.C))
			{
				_entranceHeight = _entranceHeight ^ RoomTransitionHeight.MedHigh;
			}
			else if (Input.GetKeyDown(KeyCode.Keypad7) || Input.GetKeyDown(KeyCode.V))
			{
				_entranceHeight = _entranceHeight ^ RoomTransitionHeight.High;
			}

			if (Input.GetKeyDown(KeyCode.Keypad2) || Input.GetKeyDown(KeyCode.B))
			{
				_exitHeight = _exitHeight ^ RoomTransitionHeight.Low;
			}
			else if (Input.GetKeyDown(KeyCode.Keypad3) || Input.GetKeyDown(KeyCode.N))
			{
				_exitHeight = _exitHeight ^ RoomTransitionHeight.MedLow;
			}
			else if (Input.GetKeyDown(KeyCode.Keypad6) || Input.GetKeyDown(KeyCode.M))
			{
				_exitHeight = _exitHeight ^ RoomTransitionHeight.MedHigh;
			}
			else if (Input.GetKeyDown(KeyCode.Keypad9) || Input.GetKeyDown(KeyCode.Comma))
			{
				_exitHeight = _exitHeight ^ RoomTransitionHeight.High;
			}

			entranceOutputText.text =
				string.Format("Entrance: {0}", _entranceHeight.ToString());

			exitOutputText.text =
				string.Format("Exit: {0}", _exitHeight.ToString());

		}

		private System.Collections.IEnumerator HandleLeftClick()
		{
			// Every type but zip line points builds one rectangular block per press, spanning from
			// the press corner to the release point.
			if (_currentType != BlockTypes.ZipLinePoint)
			{
				const float zPos = 0f;
				// Only the first coroutine of a press takes this branch; the drag is marked before
				// the first yield, so the coroutines started on later frames skip placement.
				if (!_isDraggingField)
				{
					if (_currentlyOverBlock != null &&
					    _currentlyOverBlock.CompareTag(_currentType.ToString()))
					{
						yield break;
					}

					// Corner and release point are both cursor positions, so grid clamping applies
					// to both.
					_currentFieldCorner =
						new Vector3(transform.position.x, transform.position.y, zPos);
					_isDraggingField = true;

					// Waits a frame at a time until the left button is released; the region then
					// uses the cursor's position at release.
					while (Input.GetMouseButton(0))
					{
						yield return null;
					}

					const float blockSize = 1.0f;
					GameObject blockPrefab = BlockPrefabs.Get(_currentType);
					// The region covers both end cells: pressing at (2, 3) and releasing at (5, 1)
					// gives midpoint (3.5, 2) and scale (4, 3), the added block size covering the
					// cells at both ends; the prefab's own z scale is kept.
					Vector3 regionMidPoint = new Vector3(
						(transform.position.x + _currentFieldCorner.x) / 2.0f,
						(transform.position.y + _currentFieldCorner.y) / 2.0f,
						zPos
					);
					Vector3 regionScale = new Vector3(
						Mathf.Abs(transform.position.x - _currentFieldCorner.x) + blockSize,
						Mathf.Abs(transform.position.y - _currentFieldCorner.y) + blockSize,
						blockPrefab.transform.localScale.z);

					GameObject newBlock = Instantiate(
						BlockPrefabs.Get(_currentType),
						regionMidPoint,
						Quaternion.identity
					) as GameObject;

					newBlock.transform.parent = _blockContainer.transform;

					newBlock.transform.localScale = regionScale;

					// Recorded as one placement, so undo removes the whole region at once.
					_undoStack.Push(new UndoRedoItem(true, newBlock, BlockPrefabs.Get(_currentType)));

					if (_currentType == BlockTypes.StarSpawner)
					{
						StarSpawner starSpawner = newBlock.GetComponent<StarSpawner>();
						starSpawner.shouldSpawnStars = false;
					}

					// Ending the drag lets the next press start a new region.
					_isDraggingField = false;
					yield break;
				}
			}
			else if (_currentType == BlockTypes.ZipLinePoint &&
			    !_isMouseAlreadyDown) //Better to do this than while(Input.GetMouseButton(0))
			{
				// The first point creates a zip line container at the cursor under Blocks; later
				// points join it until a right click finishes it.
				if (_currentZipLine == null)
				{
					_currentZipLine = 
						Instantiate(_zipLinePrefab, transform.position, Quaternion.identity) as GameObject;
					_currentZipLine.transform.parent = _blockContainer.transform;
				}

				GameObject newZipLinePoint =
					Instantiate(
						BlockPrefabs.Get(_currentType),
						transform.position,
						Quaternion.identity
					) as GameObject;

				// Points are parented to the current zip line container, not straight to Blocks.
				newZipLinePoint.transform.parent = _currentZipLine.transform;

				_undoStack.Push(new UndoRedoItem(true, newZipLinePoint, BlockPrefabs.Get(_currentType)));

				yield break; //Slightly hacky
			}
			
			yield return null;
		}

		private System.Collections.IEnumerator HandleRightClick()
		{
			// While a zip line is in progress, right click finishes it instead of removing
			// anything: the objects returned for its points are moved under Blocks and the next
			// point starts a new container.
			if (_currentType == BlockTypes.ZipLinePoint &&
			    _currentZipLine != null)
			{
				List<GameObject> zipLinePieces =
					ZipLine.GetZipLinePiecesFromPoints(_currentZipLine);
				foreach (var piece in zipLinePieces)
				{
					piece.transform.parent = _blockContainer.transform;
				}
				_currentZipLine = null;
				yield break; //Slightly hacky
			}
			else if (_currentlyOverBlock == null)
			{
				// Nothing under the cursor means nothing to remove.
				yield break;
			}
			
			// The removal records the prefab of the removed block's own type, so undo recreates a
			// block of that type.
			_undoStack.Push(new UndoRedoItem(false, _currentlyOverBlock, BlockPrefabs.Get(_currentlyOverBlock.tag)));
			// The undo item is built before Destroy so its constructor can still read the block's
			// position.
			Destroy(_currentlyOverBlock);
			// Cleared so the coroutines started on later held frames find nothing and stop.
			_currentlyOverBlock = null;
		}

		private void CheckForChangeDifficulty()
		{
			// Plus or equals raises and minus lowers the test difficulty; each change calls
			// FloorGenerator.ResetForRoomEditor again.
			if (Input.GetKeyDown(KeyCode.KeypadPlus) ||
			    Input.GetKeyDown(KeyCode.Equals))
			{
				_floorDifficulty = _floorDifficulty.Incremented();
				FloorGenerator.ResetForRoomEditor(_floorDifficulty);
			}
			if (Input.GetKeyDown(KeyCode.KeypadMinus) ||
			    Input.GetKeyDown(KeyCode.Minus))
			{
				_floorDifficulty = _floorDifficulty.Decremented();
				FloorGenerator.ResetForRoomEditor(_floorDifficulty);
			}

			currentDifficultyOutputText.text =
				string.Format("Test difficulty: {0}", _floorDifficulty.ToString());
		}

		private void CheckForPlayerSpawn()
		{
			// P toggles a test player: it spawns one when no object is tagged Player and destroys
			// the existing one otherwise.
			if (!Input.GetKeyDown(KeyCode.P))
			{
				return;
			}

			var player = GameObject.FindGameObjectWithTag("Player");
			if (player == null)
			{
				var newPlayer = PlayerFactory.Create(false);
				if (newPlayer != null)
				{
					// The player starts at the left room's position, or at the origin when no left
					// room exists.
					newPlayer.transform.position = _leftRoom != null
						? _leftRoom.transform.position : Vector3.zero;
					newPlayer.GetComponentInChildren<SpawnTrigger>().gameObject.SetActive(false);
					newPlayer.GetComponentInChildren<PlayerDestroyer>().enabled = false;
				}
			}
			else
			{
				Destroy(player);
			}
		}

		private void CheckForSpawningRooms()
		{
			if (Input.GetKeyDown(KeyCode.L))
			{
				// L toggles the left room and R the right room; after Destroy, Unity's overloaded
				// == makes the field compare equal to null, so a later press spawns a fresh room
				// with the current height.
				if (_leftRoom == null)
				{
					_leftRoom = FloorGenerator.SpawnLeftRoom(_entranceHeight);
				}
				else
				{
					Destroy(_leftRoom);
				}
			}
			if (Input.GetKeyDown(KeyCode.R))
			{
				if (_rightRoom == null)
				{
					_rightRoom = FloorGenerator.SpawnRightRoom(_exitHeight);
				}
				else
				{
					Destroy(_rightRoom);
				}
			}
		}

		#endregion

		/// <summary>
		/// Undo record: isCreate tells whether the object was placed or removed, and the prefab and
		/// position let a removed object be recreated.
		/// </summary>
		private class UndoRedoItem
		{
			public readonly bool isCreate;
			public readonly GameObject gameObject;
			public readonly GameObject gameObjectPrefab;
			public readonly Vector3 gameObjectPosition;

			public UndoRedoItem(bool isCreate, GameObject gameObject, GameObject gameObjectPrefab)
			{
				this.isCreate = isCreate;
				this.gameObject = gameObject;
				this.gameObjectPrefab = gameObjectPrefab;
				// Position is captured here, while the object still exists.
				gameObjectPosition = gameObject.transform.position;
			}
		}
	}
}
