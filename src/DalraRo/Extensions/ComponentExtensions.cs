/*
 * Extension methods that search or strip components across a component's hierarchy. The two query
 * methods first collect T on the component's own object and filter those out of the children or
 * parents result, leaving only matches on other objects. Removal walks every transform below,
 * inactive ones included, destroys each T and returns how many it destroyed.
 */
namespace DalraRo.Extensions
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using UnityEngine;

  public static class ComponentExtensions
  {
    public static IEnumerable<T> GetComponentsOnlyInChildren<T>(this Component c, Boolean includeInactive = false)
    {
      T[] components = c.GetComponents<T>();
      // Where is lazy, so the hierarchy search runs when the result is enumerated; each Contains
      // scans the whole components array.
      return c.GetComponentsInChildren<T>(includeInactive).Where(obj => !components.Contains(obj));
    }

    public static IEnumerable<T> GetComponentsOnlyInParents<T>(this Component c, Boolean includeInactive = false)
    {
      T[] components = c.GetComponents<T>();
      return c.GetComponentsInParent<T>(includeInactive).Where(obj => !components.Contains(obj));
    }

    public static int RemoveComponentsInChildren<T>(this Component c, Boolean isUsedInEditor = false) where T : Component
    {
      Int32 i = 0;
      // Passing true includes inactive objects; with Destroy the components still exist until the
      // end of the frame, though they are already counted.
      foreach (var t in c.GetComponentsInChildren<Transform>(true))
      {
        var components = t.GetComponents<T>();
        for (var k = 0; k < components.Length; k++)
        {
          if (isUsedInEditor)
          {
            GameObject.DestroyImmediate(components[k]);
          }
          else
          {
            GameObject.Destroy(components[k]);
          }

          i++;
        }
      }

      return i;
    }
  }
}
