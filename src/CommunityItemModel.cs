using System;
using Mothership;
using UnityEngine;

internal sealed class CommunityItemModel
{
	private RobotRecord _item;
	private bool _expanded;
	private bool _favourite;
	private bool _locked;
	private DateTime _timestamp;
	private RobotShopCommunityItemView _view;
	private Texture2D _thumbnail;

	public CommunityItemModel(RobotRecord item)
	{
		SetItem(item);
		SetExpanded(false);
		SetFavourite(false);
		SetLocked(false);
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

	public bool IsExpanded()
	{
		return _expanded;
	}

	public void SetExpanded(bool expanded)
	{
		_expanded = expanded;
	}

	public bool IsFavourite()
	{
		return _favourite;
	}

	public void SetFavourite(bool favourite)
	{
		_favourite = favourite;
	}

	public bool IsLocked()
	{
		return _locked;
	}

	public void SetLocked(bool locked)
	{
		_locked = locked;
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
