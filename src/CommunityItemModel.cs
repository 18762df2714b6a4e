/*
 * Holds per-item state for one robot record in a community list: three flags, a timestamp, the
 * view bound to it and its thumbnail, each read and written through paired accessors.
 */
using System;
using Mothership;
using UnityEngine;

internal sealed class CommunityItemModel
{
	private RobotRecord _item;
	private bool _levelReached;
	private bool _favourite;
	private bool _isOwnRobot;
	private DateTime _timestamp;
	private RobotShopCommunityItemView _view;
	private Texture2D _thumbnail;

	/// <summary>
	/// Starts with all flags false and no view or thumbnail. The timestamp keeps DateTime's default
	/// until SetTimestamp is called, and the record cannot be replaced after construction because
	/// SetItem is private.
	/// </summary>
	public CommunityItemModel(RobotRecord item)
	{
		SetItem(item);
		SetLevelReached(false);
		SetFavourite(false);
		SetOwnRobot(false);
		SetView(null);
		SetThumbnail(null);
	}

	private void SetItem(RobotRecord item)
	{
		_item = item;
	}

	public RobotRecord GetItem()
	{
		return _item;
	}

	public bool IsLevelReached()
	{
		return _levelReached;
	}

	public void SetLevelReached(bool levelReached)
	{
		_levelReached = levelReached;
	}

	public bool IsFavourite()
	{
		return _favourite;
	}

	public void SetFavourite(bool favourite)
	{
		_favourite = favourite;
	}

	public bool IsOwnRobot()
	{
		return _isOwnRobot;
	}

	public void SetOwnRobot(bool isOwnRobot)
	{
		_isOwnRobot = isOwnRobot;
	}

	public DateTime GetTimestamp()
	{
		return _timestamp;
	}

	public void SetTimestamp(DateTime timestamp)
	{
		_timestamp = timestamp;
	}

	public RobotShopCommunityItemView GetView()
	{
		return _view;
	}

	public void SetView(RobotShopCommunityItemView view)
	{
		_view = view;
	}

	public Texture2D GetThumbnail()
	{
		return _thumbnail;
	}

	public void SetThumbnail(Texture2D thumbnail)
	{
		_thumbnail = thumbnail;
	}
}
