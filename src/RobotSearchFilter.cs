/*
 * Holds the settings of a robot search query with fixed defaults, each read and written through a
 * getter and setter pair. The copy constructor duplicates another filter field by field and gives
 * the copy its own robot list.
 */
using System.Collections.Generic;

internal sealed class RobotSearchFilter {
    private uint pageIndex;
    private uint pageSize;
    private List<RobotClass> robots;
    private bool onlyAvailable;
    private ItemSortMode sortMode;
    private int minLevel;
    private int maxLevel;
    private string searchText;
    private TextSearchField searchField;
    private TextSearchMode searchMode;
    private bool includeAll;

    public RobotSearchFilter() {
        // Page numbering starts at 1 rather than 0.
        this.SetPageIndex(1u);
        this.SetPageSize(100u);
        this.SetRobots(new List<RobotClass>());
        this.SetOnlyAvailable(false);
        this.SetSortMode(ItemSortMode.COMBAT_RATING);
        this.SetMinLevel(-1);
        this.SetMaxLevel(-1);
        this.SetSearchText(string.Empty);
        this.SetSearchField(TextSearchField.ALL);
        this.SetSearchMode(TextSearchMode.CONTAINS);
        this.SetIncludeAll(true);
    }

    /// <summary>
    /// other must not be null, since every field is read from it.
    /// </summary>
    public RobotSearchFilter(RobotSearchFilter other) {
        this.SetPageIndex(other.GetPageIndex());
        this.SetPageSize(other.GetPageSize());
        // A new list is made, so adding or removing robots on one filter does not change the
        // other.
        this.SetRobots(new List<RobotClass>(other.GetRobots()));
        this.SetOnlyAvailable(other.GetOnlyAvailable());
        this.SetSortMode(other.GetSortMode());
        this.SetMinLevel(other.GetMinLevel());
        this.SetMaxLevel(other.GetMaxLevel());
        this.SetSearchText(other.GetSearchText());
        this.SetSearchField(other.GetSearchField());
        this.SetSearchMode(other.GetSearchMode());
        this.SetIncludeAll(other.GetIncludeAll());
    }

    public uint GetPageIndex() {
        return this.pageIndex;
    }

    public void SetPageIndex(uint value) {
        this.pageIndex = value;
    }

    public uint GetPageSize() {
        return this.pageSize;
    }

    public void SetPageSize(uint value) {
        this.pageSize = value;
    }

    /// <summary>
    /// Returns the filter's own list, not a copy, so changes made through it alter this filter.
    /// </summary>
    public List<RobotClass> GetRobots() {
        return this.robots;
    }

    /// <summary>
    /// Stores the given list itself, so later changes the caller makes to that list show up in the
    /// filter.
    /// </summary>
    public void SetRobots(List<RobotClass> value) {
        this.robots = value;
    }

    public bool GetOnlyAvailable() {
        return this.onlyAvailable;
    }

    public void SetOnlyAvailable(bool value) {
        this.onlyAvailable = value;
    }

    public ItemSortMode GetSortMode() {
        return this.sortMode;
    }

    public void SetSortMode(ItemSortMode value) {
        this.sortMode = value;
    }

    public int GetMinLevel() {
        return this.minLevel;
    }

    public void SetMinLevel(int value) {
        this.minLevel = value;
    }

    public int GetMaxLevel() {
        return this.maxLevel;
    }

    public void SetMaxLevel(int value) {
        this.maxLevel = value;
    }

    public string GetSearchText() {
        return this.searchText;
    }

    public void SetSearchText(string value) {
        this.searchText = value;
    }

    public TextSearchField GetSearchField() {
        return this.searchField;
    }

    public void SetSearchField(TextSearchField value) {
        this.searchField = value;
    }

    public TextSearchMode GetSearchMode() {
        return this.searchMode;
    }

    public void SetSearchMode(TextSearchMode value) {
        this.searchMode = value;
    }

    public bool GetIncludeAll() {
        return this.includeAll;
    }

    public void SetIncludeAll(bool value) {
        this.includeAll = value;
    }
}
