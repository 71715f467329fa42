/*
 * Holds which world scene the island map loads and stores it in player progress as a serialized
 * ProtoWorldState. LoadState must run before SceneName returns a saved value, and SaveState
 * persists any name set since.
 */
using QuateVia.ZalnenorTools.serialization;
using QuateVia.player;
using UnityEngine;

namespace QuateVia.map.serialization
{
    public class GameWorldState : MonoBehaviour
    {

        public bool debugLogging;

        private QuateVia.Protobuf.GameObject.ProtoWorldState _state = new QuateVia.Protobuf.GameObject.ProtoWorldState();

        public string SceneName {
            get { return _state.sceneName; }
            set { _state.sceneName = value; }
        }
        
        public void LoadState()
        {
            byte[] worldStateSave = null;
            worldStateSave = PlayerHandler.CurrentPlayer.progress.GetSetting(ProgressID.GameWorldState, worldStateSave);

            if (worldStateSave != null && worldStateSave.Length > 0)
            {
                _state = ProtoSerializer.DeserializeProtoObject<QuateVia.Protobuf.GameObject.ProtoWorldState>(worldStateSave);
            }
            else
            {
                // With no saved state, the scene name defaults to this island and the existing
                // message object is kept.
                _state.sceneName = "Island1";
            }
        }

        public void SaveState()
        {
            var data = ProtoSerializer.SerializeProtoObject(_state);
            PlayerHandler.CurrentPlayer.progress.SetSetting(ProgressID.GameWorldState, data, DataChangeImportance.Normal);
        }

        public void DeleteSave()
        {
            // Removes only the world-state setting; each world's content save stays under its own
            // key.
            PlayerHandler.CurrentPlayer.progress.RemoveSetting(ProgressID.GameWorldState, DataChangeImportance.Normal);
        }
    }
}
