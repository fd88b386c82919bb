/*
 * GameObject conveniences: fetch a component or add one when none is found, and forward
 * hierarchy-wide removal to the Component version.
 */
namespace DalraRo.Extensions
{
  using System;
  using UnityEngine;

  public static class GameObjectExtensions
  {
    public static T GetOrAddComponent<T>(this GameObject go, Boolean seekChildren = false) where T : Component
    {
      // With seekChildren the search also checks the object itself and inactive children; a match
      // anywhere prevents AddComponent, which adds to go itself.
      T component = seekChildren ? go.GetComponentInChildren<T>(true) : go.GetComponent<T>();
      return component == null ? go.AddComponent<T>() : component;
    }

    public static int RemoveComponentsInChildren<T>(this GameObject go, Boolean isUsedInEditor = false) where T : Component
    {
      return go.transform.RemoveComponentsInChildren<T>(isUsedInEditor);
    }
  }
}
