using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A* search over the ground tiles' neighbour graph, run a step at a time so the caller can spread
/// it over frames. Tiles holding something or claimed by a Ralratec (the shared occupied set) are
/// not walked through; the start and target tiles are always allowed, since the walker stands on
/// the one and has reserved the other before the search starts.
/// </summary>
public class AStar
{
	public enum AStarState { STATE_IDLE, STATE_PATHFINDING, STATE_PATH_FOUND, STATE_NO_PATH };

	private HashSet<GroundModel> _occupied;

	private AStarState _state = AStarState.STATE_IDLE;
	private GroundTile _start;
	private GroundTile _target;

	private List<GroundTile> _open = new List<GroundTile>();
	private HashSet<GroundTile> _closed = new HashSet<GroundTile>();
	private Dictionary<GroundTile, float> _costFromStart = new Dictionary<GroundTile, float>();
	private Dictionary<GroundTile, float> _estimatedTotal = new Dictionary<GroundTile, float>();
	private Dictionary<GroundTile, GroundTile> _cameFrom = new Dictionary<GroundTile, GroundTile>();

	private List<GroundTile> _tilePath = new List<GroundTile>();
	private List<Vector3> _path = new List<Vector3>();

	/// <summary>
	/// The set is kept by reference, so tiles the caller claims or releases later count at once.
	/// </summary>
	public AStar(HashSet<GroundModel> occupied)
	{
		_occupied = occupied;
	}

	/// <summary>
	/// Drops any earlier search and its path; the search itself runs in Tick.
	/// </summary>
	public void StartPathFinding(WorldModel world, GroundTile start, GroundTile target)
	{
		ClearSearch();
		_start = start;
		_target = target;

		_open.Add(start);
		_costFromStart[start] = 0f;
		_estimatedTotal[start] = Vector3.Distance(start.transform.position, target.transform.position);
		_state = AStarState.STATE_PATHFINDING;
	}

	/// <summary>
	/// Expands one tile. Returns STATE_PATHFINDING while the search goes on, STATE_PATH_FOUND once
	/// the target is reached and STATE_NO_PATH when every reachable tile was tried; after that it
	/// keeps returning the result until a new search starts.
	/// </summary>
	public AStarState Tick()
	{
		if (_state != AStarState.STATE_PATHFINDING)
		{
			return _state;
		}

		if (_open.Count == 0)
		{
			_state = AStarState.STATE_NO_PATH;
			return _state;
		}

		// The open list is small (a few hundred tiles at most), so a linear scan finds the best.
		int bestIndex = 0;
		for (int i = 1; i < _open.Count; i++)
		{
			if (_estimatedTotal[_open[i]] < _estimatedTotal[_open[bestIndex]])
			{
				bestIndex = i;
			}
		}
		GroundTile current = _open[bestIndex];
		_open.RemoveAt(bestIndex);

		if (current == _target)
		{
			BuildPath();
			_state = AStarState.STATE_PATH_FOUND;
			return _state;
		}

		_closed.Add(current);

		foreach (GroundTile neighbor in current.Neighbors)
		{
			if (_closed.Contains(neighbor) || !IsWalkable(neighbor))
			{
				continue;
			}

			// Straight-line steps and estimate: the chord to the target never exceeds the walk
			// over the surface, so the first time the target is taken from the list the path is
			// shortest.
			float cost = _costFromStart[current] + Vector3.Distance(current.transform.position, neighbor.transform.position);
			float known;
			if (_costFromStart.TryGetValue(neighbor, out known) && cost >= known)
			{
				continue;
			}

			_cameFrom[neighbor] = current;
			_costFromStart[neighbor] = cost;
			_estimatedTotal[neighbor] = cost + Vector3.Distance(neighbor.transform.position, _target.transform.position);
			if (!_open.Contains(neighbor))
			{
				_open.Add(neighbor);
			}
		}

		return _state;
	}

	/// <summary>
	/// Positions of the found tiles' object anchors, where a walker stands, from the first step
	/// after the start tile (where the walker already stands) to the target.
	/// </summary>
	public List<Vector3> GetPath()
	{
		return _path;
	}

	public List<GroundTile> GetTilePath()
	{
		return _tilePath;
	}

	/// <summary>
	/// The target of the latest search; it stays readable after the path is walked or interrupted,
	/// and after Reset.
	/// </summary>
	public GroundTile GetCurrentPathTargetTile()
	{
		return _target;
	}

	/// <summary>
	/// Stops any running search and forgets its path.
	/// </summary>
	public void Reset()
	{
		ClearSearch();
		_state = AStarState.STATE_IDLE;
	}

	private bool IsWalkable(GroundTile tile)
	{
		if (tile == _target || tile == _start)
		{
			return true;
		}

		if (tile.Ground.Child != null)
		{
			return false;
		}

		return !_occupied.Contains(tile.Ground);
	}

	private void BuildPath()
	{
		_tilePath.Clear();
		_path.Clear();

		GroundTile step = _target;
		_tilePath.Add(step);
		while (step != _start)
		{
			step = _cameFrom[step];
			_tilePath.Add(step);
		}
		_tilePath.Reverse();

		for (int i = 1; i < _tilePath.Count; i++)
		{
			_path.Add(_tilePath[i].GetObjectAnchor().position);
		}
	}

	private void ClearSearch()
	{
		_open.Clear();
		_closed.Clear();
		_costFromStart.Clear();
		_estimatedTotal.Clear();
		_cameFrom.Clear();
		_tilePath.Clear();
		_path.Clear();
	}
}
