/*
 * Keeps its GameObject alive across scene loads from Awake onward, then destroys that GameObject
 * when the application quits.
 */
using UnityEngine;

namespace ElbeLor.GameEngine.Libs.Log
{
    internal class LogManagerDestroyer : MonoBehaviour
    {
        public LogManagerDestroyer()
        {
        }

        private void Awake()
        {
            DontDestroyOnLoad(gameObject);
        }

        private void OnApplicationQuit()
        {
            Destroy(gameObject);
        }
    }
}
