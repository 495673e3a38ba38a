// Stand-in for the native plug-in kit's cloud-save results and saved-game records.
using System;
using System.Collections.Generic;
using SA.Common.Models;

public class GK_SaveResult : Result
{
    public GK_SaveResult(bool succeeded) : base(succeeded) { }
}

public class GK_FetchResult : Result
{
    public GK_FetchResult(bool succeeded, List<GK_SavedGame> savedGames) : base(succeeded)
    {
        SavedGames = savedGames ?? new List<GK_SavedGame>();
    }
    public List<GK_SavedGame> SavedGames { get; }
}

public class GK_SavedGame
{
    public GK_SavedGame(string name, byte[] data) { Name = name; Data = data; }
    public string Name { get; }
    /// <summary>The saved bytes (null when the record has none).</summary>
    public byte[] Data { get; }

    public event Action<GK_SaveDataLoaded> ActionDataLoaded = delegate { };

    /// <summary>Reports the saved bytes through ActionDataLoaded; fails when there are none.</summary>
    public void LoadData()
    {
        ActionDataLoaded(new GK_SaveDataLoaded(Data != null, this));
    }
}

public class GK_SaveDataLoaded : Result
{
    public GK_SaveDataLoaded(bool succeeded, GK_SavedGame savedGame) : base(succeeded) { SavedGame = savedGame; }
    public GK_SavedGame SavedGame { get; }
}
