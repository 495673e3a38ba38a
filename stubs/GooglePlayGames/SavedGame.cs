// Stand-in for the sign-in service's saved-game API: files kept in memory, callbacks called at once.
using System;
using System.Collections.Generic;

namespace GooglePlayGames.BasicApi
{
    public enum DataSource { ReadCacheOrNetwork }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    /// <summary>
    /// The plugin also offers other strategies, such as UseOriginal and UseMostRecentlySaved; this
    /// stub has only UseLongestPlaytime.
    /// </summary>
    public enum ConflictResolutionStrategy { UseLongestPlaytime }

    /// <summary>
    /// The plugin also has TimeoutError and BadInputError, and numbers Success as 1 with negative
    /// errors; this stub has neither extra status and numbers from 0.
    /// </summary>
    public enum SavedGameRequestStatus { Success, AuthenticationError, InternalError }

    public interface ISavedGameMetadata
    {
        /// <summary>
        /// The plugin's metadata also carries IsOpen, Description, TotalTimePlayed and more; here a
        /// file has only its name.
        /// </summary>
        string Filename { get; }
    }

    /// <summary>A metadata change; nothing here reads a file's description or played time, so none is kept.</summary>
    public class SavedGameMetadataUpdate
    {
        public class Builder
        {
            public Builder WithUpdatedDescription(string description) => this;
            public Builder WithUpdatedPlayedTime(TimeSpan playedTime) => this;
            public SavedGameMetadataUpdate Build() => new SavedGameMetadataUpdate();
        }
    }

    public interface ISavedGameClient
    {
        void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
        void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
    }

    /// <summary>
    /// Keeps each file's bytes in memory. Needs a signed-in user and saved games enabled in the
    /// configuration; otherwise every request fails. One copy per file, so there is never a conflict to resolve.
    /// </summary>
    public class SavedGameClient : ISavedGameClient
    {
        class Metadata : ISavedGameMetadata
        {
            public string Filename { get; set; }
        }

        readonly PlayGamesPlatform platform;
        readonly Dictionary<string, Metadata> metadata = new Dictionary<string, Metadata>();

        /// <summary>Stored bytes by file name (a file opened but never written has no entry).</summary>
        public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();

        internal SavedGameClient(PlayGamesPlatform platform) { this.platform = platform; }

        SavedGameRequestStatus Check()
        {
            if (!platform.localUser.authenticated) return SavedGameRequestStatus.AuthenticationError;
            if (!platform.Configuration.SavedGamesEnabled) return SavedGameRequestStatus.InternalError;
            return SavedGameRequestStatus.Success;
        }

        /// <summary>
        /// This stub ignores the source and resolutionStrategy arguments.
        /// </summary>
        public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            var status = Check();
            if (status == SavedGameRequestStatus.Success && string.IsNullOrEmpty(filename)) status = SavedGameRequestStatus.InternalError;
            Metadata meta = null;
            if (status == SavedGameRequestStatus.Success && !metadata.TryGetValue(filename, out meta))
                metadata[filename] = meta = new Metadata { Filename = filename };
            PlayGamesPlatform.Log("Open " + filename + ": " + status);
            callback?.Invoke(status, meta);
        }

        public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            var status = Check();
            Metadata meta = null;
            if (status == SavedGameRequestStatus.Success && (metadata == null || !this.metadata.TryGetValue(metadata.Filename, out meta) || updatedBinaryData == null))
                status = SavedGameRequestStatus.InternalError;
            if (status == SavedGameRequestStatus.Success)
                Files[meta.Filename] = (byte[])updatedBinaryData.Clone();
            PlayGamesPlatform.Log("Commit " + metadata?.Filename + " (" + updatedBinaryData?.Length + " bytes): " + status);
            callback?.Invoke(status, meta);
        }

        public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
        {
            var status = Check();
            if (status == SavedGameRequestStatus.Success && (metadata == null || !this.metadata.ContainsKey(metadata.Filename)))
                status = SavedGameRequestStatus.InternalError;
            byte[] data = null;
            if (status == SavedGameRequestStatus.Success)
                data = Files.TryGetValue(metadata.Filename, out var stored) ? (byte[])stored.Clone() : new byte[0];
            PlayGamesPlatform.Log("Read " + metadata?.Filename + ": " + status);
            completedCallback?.Invoke(status, data);
        }
    }
}
