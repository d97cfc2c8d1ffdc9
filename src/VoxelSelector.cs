/*
 * Builds a horizontal carousel of voxel previews that the player scrolls with the horizontal axis
 * or a mouse drag. Init creates one cell per object, sorts the cells by their order value and lays
 * them out along root's local x. Update moves one shared offset, posX, and the cell that lands
 * within half a spacing of the centre becomes selected, raising onSwitch with that cell's original
 * object index. Init must run before Update, because Update reads cells and cam.
 */
using UnityEngine;

public class VoxelSelector : MonoBehaviour {

	[SerializeField] private Transform cellPrefab;
	[SerializeField] private Transform backgroundQuad;
	[SerializeField] private Transform root;
	[SerializeField] private Material lockedMaterial;
	[SerializeField] private Material hiddenMaterial;
	[SerializeField] private float distanceBetweenCells = 0.5f;
	[SerializeField] private float selectedCellScale= 2.5f;
	[SerializeField] private float selectedCellYPos = -1f;
	[SerializeField] private float selectedCellZPos = -2f;
	[SerializeField] private float unSelectedCellsYPos= -2f;
	[SerializeField] private float switchSpeed = 20f;
	[SerializeField] private float rotationSpeed = 25f;
	[SerializeField] private float inertia= 2.5f;
	[SerializeField] private float damping = 2.5f;
	[SerializeField] private float maxScaleVelocity = 15f;


	public readonly GameEvent<int> onSwitch = new GameEvent<int>();
	// Runtime Vars
	private Cell[] cells ;
	private bool dragging;
	private Vector3 pressedMouse;
	private float pressedX;
	private float dragDelta;
	private float velocityX;
	private float dragVelocity;
	/// <summary>
	/// Scroll offset of the whole row: 0 centres the first sorted cell and
	/// -(n-1)*distanceBetweenCells centres the last one, for example -2 with 5 cells and a spacing
	/// of 0.5.
	/// </summary>
	private float posX;
	private float[] columns;
	private float dragLenght;
	/// <summary>
	/// Position of the centred cell in the sorted cells array, not an object index.
	/// </summary>
	private int selected;
	private Camera cam;
	private bool axisDown;

	public void Init(VoxelObject[] objects)
	{
		cam = Camera.main;
		cells = new Cell[objects.Length];
		columns = new float[cells.Length];
		for(int i = 0; i < cells.Length; ++i)
		{
			VoxelObject obj = objects[i];
			Transform cell = Instantiate(obj.Preview).transform;
			cell.SetParent(root);
			Vector3 localAngles = cellPrefab.localEulerAngles;
			cell.localEulerAngles = localAngles;
			float localPosX = i * distanceBetweenCells;
			columns[i] = localPosX;

			cell.localPosition = new Vector3(localPosX,0,0);
			cell.localScale = Vector3.one;

			Cell vCell = new Cell(cell,obj.Unlocked,obj.LockedMat);
			cells[i] = vCell;
			// index keeps the object's slot in objects, so it survives the sort below and is what
			// SetCurrent, UnlockCell and onSwitch use.
			vCell.index = i;
			vCell.order = objects[i].Order;
			vCell.transform.Rotate(new Vector3(0, Random.Range(0f, 360f), 0), Space.World);
			vCell.CastShadows(false);
			vCell.SetLayer("UI");
			if(!obj.Unlocked)
				vCell.SetLocked();
		}

		// Sorting by order changes array positions, so the columns and local positions set in the
		// first loop are recomputed afterwards.
		System.Array.Sort(cells, (c1,c2) => c1.order.CompareTo(c2.order));



		// Reorg columns
		for(int i = 0; i < cells.Length; ++i)
		{
			float localPosX = i * distanceBetweenCells;
			columns[i] = localPosX;
			cells[i].transform.localPosition = new Vector3(localPosX,0,0);
		}

		cellPrefab.gameObject.SetActive(false);

		// Sizes the background to the orthographic view: with size 5 and aspect 1.6 it becomes 16
		// wide and 10 high.
		backgroundQuad.localScale = new Vector3(cam.orthographicSize*2*cam.aspect,cam.orthographicSize*2,cam.orthographicSize*3);
	}

	public void Show()
	{
		root.gameObject.SetActive(true);
		backgroundQuad.gameObject.SetActive(true);
	}

	/// <summary>
	/// Translates an object index into its sorted position and jumps the offset there; position 3
	/// with spacing 0.5 gives a posX of -1.5. selected changes later, when Update finds that cell
	/// at the centre. If no cell has the index, FindIndex returns -1 and posX becomes one spacing.
	/// </summary>
	public void SetCurrent(int index)
	{
		Cell c = System.Array.Find(cells,cell => cell.index == index);
		posX = System.Array.FindIndex(cells,cell => cell==c) * -distanceBetweenCells;
	}

	public void UnlockCell(int index)
	{
		Cell c = System.Array.Find(cells,cell => cell.index == index);
		if(c != null)
		c.SetNormal();
	}

	public void Hide()
	{
		root.gameObject.SetActive(false);
		backgroundQuad.gameObject.SetActive(false);
	}

	void Update () {

		float axis = Input.GetAxisRaw("Horizontal");

		if(axis != 0)
		{
			if(!axisDown)
			{
				axisDown = true;
				SetCurrent(cells[axis > 0 ? cells.NextIndex(selected) : cells.PreviousIndex(selected)].index);
			}
		}
		else
		{
			axisDown = false;
		}

		if(Input.GetMouseButtonDown(0))
		{
			dragging = true;
			pressedX = posX;
			pressedMouse = root.InverseTransformPoint(cam.ScreenToWorldPoint(Input.mousePosition));
			dragDelta = 0;
		}
		float outOfRangeMax = -((cells.Length -1 ) * distanceBetweenCells);
		if( Input.GetMouseButton(0) && dragging)
		{
			float oldPosX = posX;
			Vector3 draggedMouse = root.InverseTransformPoint(cam.ScreenToWorldPoint(Input.mousePosition));
			dragDelta = pressedMouse.x - draggedMouse.x;
			posX = pressedX - dragDelta;
			dragVelocity = posX - oldPosX;

			// Past either end, the offset goes through Remap and dragVelocity is zeroed, so a
			// release there throws no momentum.
			if(posX > 0)
			{
				posX = posX.Remap(-10, 0, -3, 0);
				dragVelocity = 0;
			}
			if(posX < outOfRangeMax)
			{
				posX = posX.Remap(outOfRangeMax - 10, outOfRangeMax, outOfRangeMax - 3, outOfRangeMax);
				dragVelocity = 0;
			}
		}

		if(Input.GetMouseButtonUp(0))
		{
			dragging = false;
			dragLenght = Mathf.Abs(pressedX - posX);
			// Release speed scales with both the last frame's movement and the total drag length,
			// so longer drags throw further.
			velocityX = dragVelocity * inertia * dragLenght;
		}
		// Momentum decays every frame, and once released, an offset beyond either end is pulled
		// back three times as fast.
		velocityX = Mathf.Lerp(velocityX, 0 ,Time.deltaTime * damping);

		if(!dragging)
		{
			if(posX > 0)
			{
				posX = Mathf.Lerp(posX, 0, Time.deltaTime * (damping*3));
			}

			if(posX < outOfRangeMax)
			{
				posX = Mathf.Lerp(posX, outOfRangeMax, Time.deltaTime * (damping*3));
			}

		}

		// Momentum is applied only while the offset is within 5 units of the valid range; beyond
		// that it is discarded.
		if(posX < 5 && posX > outOfRangeMax-5)
		{
			posX += velocityX * Time.deltaTime;
		}
		else
		{
			velocityX = 0;
		}
		if(!dragging)
		{
			// Once released, the offset eases toward the selected cell's column at inertia units
			// per second, so the row settles on a cell.
			posX = Mathf.MoveTowards(posX, -selected * distanceBetweenCells, Time.deltaTime * inertia);
		}

		bool scale = Mathf.Abs(velocityX) < maxScaleVelocity || dragging;



		for(int i = 0; i < cells.Length; ++i)
		{
			Cell cell = cells[i];
			Transform cellTrans = cell.transform;

			Vector3 localPos = cellTrans.localPosition;
			float localPosX = (i * distanceBetweenCells) + posX;

			// A cell counts as centred when it is within half a spacing of 0: with spacing 0.5 and
			// posX -1.1, cell 2 sits at -0.1 and is picked.
			if(localPosX > -distanceBetweenCells * 0.5f && localPosX < distanceBetweenCells*0.5f)
			{
				if(selected != i)
				{
					if(selected >= 0 && selected < cells.Length)
					{
						cells[selected].SetLayer("UI");
						cells[selected].CastShadows(false);
					}
					selected = i;
					if(selected != 0)
						Game.Sound.Play(Game.Sound.characterSelection.Random());
					cell.SetLayer("Default");
					cell.CastShadows(true);
					onSwitch.RaiseEvent(cells[selected].index);
				}

				localPos.x = Mathf.Lerp(localPos.x, 0, Time.deltaTime * switchSpeed);
				if(scale)
				{
					localPos.y = Mathf.Lerp(localPos.y, selectedCellYPos, Time.deltaTime * switchSpeed);
					localPos.z = Mathf.Lerp(localPos.z, selectedCellZPos, Time.deltaTime * switchSpeed);
					cellTrans.localScale = Vector3.Lerp(cellTrans.localScale, new Vector3(selectedCellScale,selectedCellScale,selectedCellScale), Time.deltaTime * switchSpeed);
				}
			}
			else
			{
				cellTrans.localScale = Vector3.Lerp(cellTrans.localScale, Vector3.one, Time.deltaTime * switchSpeed);
				localPos.y = Mathf.Lerp(localPos.y, unSelectedCellsYPos, Time.deltaTime * switchSpeed);
				localPos.z = Mathf.Lerp(localPos.z, 0, Time.deltaTime * switchSpeed);
				localPos.x = Mathf.Lerp(localPos.x, localPosX, Time.deltaTime * switchSpeed);
			}

			cell.transform.Rotate(new Vector3(0, Time.deltaTime * rotationSpeed, 0), Space.World);

			cellTrans.localPosition = localPos;
		}

	}

	/// <summary>
	/// Wraps one preview instance. The constructor collects every MeshRenderer below it, inactive
	/// ones included, and records their shared materials, so SetNormal can restore them after
	/// SetLocked has replaced them all with lockedMat.
	/// </summary>
	class Cell
	{
		public Transform transform;
		public bool unlocked;
		public Transform meshTransform;
		Material lockedMat;
		MeshRenderer[] renderers;
		Material[] normalMat;
		public int order;
		public int index;

		public Cell(Transform transform, bool unlocked, Material lockedMat)
		{
			this.unlocked = unlocked;
			this.transform = transform;
			this.meshTransform = transform.FindChild("defaultMesh");
			this.lockedMat = lockedMat;
			renderers = transform.GetComponentsInChildren<MeshRenderer>(true);
			normalMat = new Material[renderers.Length];
			for(int i = 0 ; i < renderers.Length; ++i)
			{
				normalMat[i] = renderers[i].sharedMaterial;
			}
		}

		public void SetNormal()
		{
			for(int i = 0 ; i < renderers.Length; ++i)
			{
				renderers[i].sharedMaterial = normalMat[i];
			}
			unlocked = true;
		}

		public void CastShadows(bool cast)
		{
			for(int i = 0 ; i < renderers.Length; ++i)
			{
				renderers[i].shadowCastingMode = cast ? UnityEngine.Rendering.ShadowCastingMode.On : UnityEngine.Rendering.ShadowCastingMode.Off;
			}
		}

		public void SetLayer(string layer)
		{
			for(int i = 0 ; i < renderers.Length; ++i)
			{
				renderers[i].gameObject.layer = LayerMask.NameToLayer(layer);
			}
		}

		public void SetLocked()
		{
			for(int i = 0 ; i < renderers.Length; ++i)
			{
				renderers[i].sharedMaterial = lockedMat;
			}
			unlocked = false;
		}


	}
}
