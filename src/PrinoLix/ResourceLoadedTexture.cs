/*
 * Supplies a texture from a serialized preloaded reference or, failing that, from a path under
 * Unity's Resources folder. Each read of _pTexture without a preloaded texture loads again, and
 * logs through the save-data logger when no texture results.
 */
using System;
using UnityEngine;

namespace PrinoLix
{
    [Serializable]
    public partial class ResourceLoadedTexture
    {
        private const string LOG_TAG = "[ResourceLoadedTexture] ";

        [SerializeField]
        private string _resourcePath;

        [SerializeField]
        private Texture _preLoadedTexture;
        public Texture _pTexture
        {
            get
            {
                // Nothing is cached, so every read without a preloaded texture calls
                // Resources.Load again.
                var tempTexture = _preLoadedTexture != null ? _preLoadedTexture : LoadFromResourcesFolder();
                if (tempTexture._IsNull())
                    Loggers._pSaveDataLogger.Log(LOG_TAG + "failed to load texture from disk. " + ToString() );
                return tempTexture;
            }
        }
        
        public bool _pIsValid
        {
            // Only checks that a source is set, not that the path leads to a texture.
            get { return _preLoadedTexture != null || !string.IsNullOrEmpty(_resourcePath); }
        }
      
        /// <summary>
        /// Null when no path is set or nothing is found there.
        /// </summary>
        private Texture LoadFromResourcesFolder()
        {
            return _resourcePath == null ? null : Resources.Load<Texture>(_resourcePath);
        }

        public override string ToString()
        {
            return "{ _resourcePath:" + '"' + _resourcePath + '"'.ToString() + " preloaded icon is " + (_preLoadedTexture == null ? "null" : "valid") + " }";
        }
    }
}
