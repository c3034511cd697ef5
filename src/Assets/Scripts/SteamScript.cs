/*
 * Registers a handler for Steam overlay events once the Steam client is initialized, and logs each
 * time the overlay opens or closes.
 */
using Steamworks;
using UnityEngine;

namespace Assets.Scripts {
    public class SteamScript {
        protected Callback<GameOverlayActivated_t> m_GameOverlayActivated;

        public void InitializeSteam() {
            if (SteamManager.Initialized) {
                m_GameOverlayActivated = Callback<GameOverlayActivated_t>.Create(OnGameOverlayActivated);
            }
        }

        private void OnGameOverlayActivated(GameOverlayActivated_t pCallback) {
            // m_bActive is a numeric flag, so any nonzero value means the overlay is open.
            if (pCallback.m_bActive != 0) {
                Debug.Log("Steam Overlay has been activated");
            } else {
                Debug.Log("Steam Overlay has been closed");
            }
        }
    }
}
