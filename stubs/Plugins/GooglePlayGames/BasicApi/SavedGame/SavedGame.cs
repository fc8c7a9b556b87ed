// Stand-in for the Google Play Games plug-in: saved games, kept as files in the data folder
// (<persistentDataPath>/SavedGames/<name>.sav, its description beside it in <name>.txt).
using System;
using System.IO;
using System.Linq;

namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum SelectUIStatus
    {
        SavedGameSelected,
        UserClosedUI
    }

    public enum SavedGameRequestStatus
    {
        Success
    }

    public enum ConflictResolutionStrategy
    {
        UseOriginal
    }

    public interface ISavedGameMetadata
    {
        string Filename { get; }
    }

    internal class SavedGameMetadata : ISavedGameMetadata
    {
        public SavedGameMetadata(string filename)
        {
            Filename = filename;
        }

        public string Filename { get; private set; }
    }

    public class SavedGameMetadataUpdate
    {
        internal string Description;

        public class Builder
        {
            private string description;

            public Builder WithUpdatedDescription(string description)
            {
                this.description = description;
                return this;
            }

            public SavedGameMetadataUpdate Build()
            {
                return new SavedGameMetadataUpdate { Description = description };
            }
        }
    }

    public class SavedGameClient
    {
        private static string Folder
        {
            get { return Directory.CreateDirectory(Path.Combine(UnityEngine.Application.persistentDataPath, "SavedGames")).FullName; }
        }

        private static string PathOf(string filename, string extension)
        {
            return Path.Combine(Folder, filename + extension);
        }

        public void OpenWithAutomaticConflictResolution(string filename, DataSource source,
            ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            // This stub always reports Success with new metadata for the name and ignores the
            // source and strategy, while the Play Games service can fail.
            callback(SavedGameRequestStatus.Success, new SavedGameMetadata(filename));
        }

        public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata,
            byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            File.WriteAllBytes(PathOf(metadata.Filename, ".sav"), updatedBinaryData);
            if (updateForMetadata.Description != null)
                File.WriteAllText(PathOf(metadata.Filename, ".txt"), updateForMetadata.Description);
            callback(SavedGameRequestStatus.Success, metadata);
        }

        public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
        {
            string path = PathOf(metadata.Filename, ".sav");
            byte[] data = File.Exists(path) ? File.ReadAllBytes(path) : new byte[0];
            // The read is answered on the next frame, as the service answers later: the game waits with its popup.
            var answer = new UnityEngine.GameObject("SavedGameRead");
            UnityEngine.Object.DontDestroyOnLoad(answer);
            answer.AddComponent<NextFrame>().callback = () => completedCallback(SavedGameRequestStatus.Success, data);
        }

        // The picker selects the newest saved game; with none there is nothing to pick and it is closed.
        public void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI,
            bool showDeleteSaveUI, Action<SelectUIStatus, ISavedGameMetadata> callback)
        {
            // This stub shows no picker and ignores the title and flags: it takes the newest .sav
            // file at once, where Play Games lets the player choose.
            FileInfo newest = new DirectoryInfo(Folder).GetFiles("*.sav")
                .OrderByDescending(f => f.LastWriteTimeUtc).FirstOrDefault();
            if (newest == null)
                callback(SelectUIStatus.UserClosedUI, null);
            else
                callback(SelectUIStatus.SavedGameSelected, new SavedGameMetadata(Path.GetFileNameWithoutExtension(newest.Name)));
        }
    }

    internal class NextFrame : UnityEngine.MonoBehaviour
    {
        internal Action callback;

        void Update()
        {
            Destroy(gameObject);
            callback();
        }
    }
}
