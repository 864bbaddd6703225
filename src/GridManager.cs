using UnityEngine;

/// <summary>
/// Builds the town's grid cells and hands them out by coordinate. Its object also carries a
/// SaveableObject, so the grid is saved with the level.
/// </summary>
public class GridManager : MonoBehaviour {

	public static GridManager instance;

	/// <summary>
	/// Each cell is a copy of this prefab: a GridLocation with a collider on the grid layer, a
	/// MeshRenderer and a GridLocationHighlight.
	/// </summary>
	public GameObject gridLocationPrefab;
	public float cellSize = 1f;
	public int defaultWidth = 10;
	public int defaultHeight = 10;

	GridLocation[,] grid = new GridLocation[0, 0];

	/// <summary>
	/// Zero until ConstructGrid has run, so capturing the scene before that saves an empty grid.
	/// </summary>
	public int width {
		get { return grid.GetLength(0); }
	}

	public int height {
		get { return grid.GetLength(1); }
	}

	void Awake () {
		instance = this;
	}

	void OnDestroy () {
		instance = null;
	}

	/// <summary>
	/// With no saved grid (or one whose cells don't match its size), the default size is built
	/// with the default ground.
	/// </summary>
	public void ConstructGrid (GridData gridData) {
		foreach (GridLocation old in grid) {
			if (old != null) {
				Destroy(old.gameObject);
			}
		}
		bool useData = gridData != null && gridData.gridTypeChoices != null && gridData.width > 0 && gridData.height > 0
			&& gridData.gridTypeChoices.Count == gridData.width * gridData.height;
		int w = useData ? gridData.width : defaultWidth;
		int h = useData ? gridData.height : defaultHeight;
		GridLocationConfig config = GridLocationConfig.instance;

		grid = new GridLocation[w, h];
		for (int x = 0; x < w; x++) {
			for (int y = 0; y < h; y++) {
				Vector3 position = transform.position + new Vector3(x * cellSize, 0f, y * cellSize);
				GameObject cell = Instantiate(gridLocationPrefab, position, Quaternion.identity);
				cell.transform.SetParent(transform, true);
				cell.name = "Cell " + x + "," + y;
				GridLocation location = cell.GetComponent<GridLocation>();
				location.GridCoord = new Vector2(x, y);
				location.SetGroundType(useData ? gridData.GetGridType(x, y) : config.availableGridTypeChoices[config.defaultGridChoiceId]);
				grid[x, y] = location;
			}
		}
	}

	/// <summary>
	/// The cell at the rounded coordinates, or null outside the grid.
	/// </summary>
	public GridLocation GetGridLocation (Vector2 coord) {
		int x = (int)System.Math.Floor(coord.x + 0.5f);
		int y = (int)System.Math.Floor(coord.y + 0.5f);
		if (x < 0 || y < 0 || x >= width || y >= height) {
			return null;
		}
		return grid[x, y];
	}

	/// <summary>
	/// Claims the cells for the building if every one exists and none is held by another object;
	/// otherwise nothing changes.
	/// </summary>
	public bool AttemptPlaceGridObject (BuildingObject gridObject, Vector2[] cells) {
		if (cells == null || cells.Length == 0) {
			return false;
		}
		GridLocation[] locations = new GridLocation[cells.Length];
		for (int i = 0; i < cells.Length; i++) {
			locations[i] = GetGridLocation(cells[i]);
			if (locations[i] == null || (locations[i].Occupier != null && locations[i].Occupier != gridObject)) {
				return false;
			}
		}
		gridObject.Place(locations);
		return true;
	}
}
