/*
 * On Awake, checks that a HashSet finds a newly built IntVector2 whose coordinates equal a stored
 * one. That depends on IntVector2's equality and hashing.
 */
using System.Collections.Generic;

using Common;
using Common.Math;

using UnityEngine;

namespace Game {
  public class IntVector2HashCodeTest : MonoBehaviour {
    private void Awake() {
      HashSet<IntVector2> hashSet = new HashSet<IntVector2>();

      hashSet.Add(new IntVector2(1, 2));
      hashSet.Add(new IntVector2(3, 4));
      hashSet.Add(new IntVector2(5, 6));

      Assertion.Assert(hashSet.Contains(new IntVector2(3, 4)));

      Debug.Log("Success!");
    }
  }
}
