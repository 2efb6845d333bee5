/*
 * Contract for a loader polled through IsDone, returning a Unity Object, untyped or for a given
 * type.
 */
using UnityEngine;
using Object = UnityEngine.Object;
using System;

public interface IAssetLoader
{
    bool IsDone { get; }

    Object GetAsset();
	Object GetAsset(System.Type type);
}
