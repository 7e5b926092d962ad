/*
 * Serializable ScreenBase reference with an immediatelyShowOnLoad flag, so Unity can serialize
 * both fields.
 */
using System;
using UnityEngine;

[Serializable]
public class ScreenLoaderInfo
{
    public ScreenBase screenBase;
    public bool immediatelyShowOnLoad;
}
