using UnityEngine;
using Pathfinding;

// Custom traversal provider that imposes a limit on the number of nodes that may be searched in a pathfinding request
public class CustomTraversalProvider : ITraversalProvider
{
	public int searchedNodes = 0;
	// The limit can be dynamically updated or loaded from a file or anything like that
	int limit;
	
	public CustomTraversalProvider (int _limit)
	{
		limit = _limit;
	}

	/// <summary>
	/// Every call is counted, even when the node is then rejected. The count is never reset here,
	/// so one instance's limit covers every path that uses it.
	/// </summary>
	public bool CanTraverse(Path path, GraphNode from, GraphNode to)
	{
		searchedNodes++;
		if (searchedNodes > limit)
			return false;

		return DefaultITraversalProvider.CanTraverse(path, to);
	}

	public uint GetTraversalCost(Path path, GraphNode node)
	{
		return DefaultITraversalProvider.GetTraversalCost(path, node);
	}

	/// <summary>
	/// The interface overload spends from the same count as the public one.
	/// </summary>
	bool ITraversalProvider.CanTraverse(Path path, GraphNode node)
	{
		searchedNodes++;
		if (searchedNodes > limit)
			return false;

		return DefaultITraversalProvider.CanTraverse(path, node);
	}
}
