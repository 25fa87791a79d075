/*
 * Shows struct copy semantics. Adding 5 through a by-value parameter leaves the local unchanged,
 * so X logs as 1, while the same change through ref logs 6.
 */
using System;
using UnityEngine;

namespace Game {
	public class ValueTypeTest : MonoBehaviour {
		private struct TestStruct {
			private readonly string name;
			private int x;
			private readonly int y;
			private readonly int z;

			public TestStruct(string name, int x, int y, int z) {
				this.name = name;
				this.x = x;
				this.y = y;
				this.z = z;
			}

			public string Name {
				get {
					return name;
				}
			}

			public int X {
				get {
					return x;
				}
				set {
					this.x = value;
				}
			}

			public int Y {
				get {
					return y;
				}
			}

			public int Z {
				get {
					return z;
				}
			}
		}

		/// <summary>
		/// The local in Awake shadows this field, which only Update uses.
		/// </summary>
		private TestStruct instance = new TestStruct("Altavex",1,2,3);

		private void Awake() {
			var instance = new TestStruct("Altavex",1,2,3);
			NoRefMutation(instance);
			Debug.Log("NonRef X: "+instance.X);
			RefMutation(ref instance);
			Debug.Log("Ref X: "+instance.X);
		}

		private void NoRefMutation(TestStruct test) {
			test.X += 5;
		}

		private void RefMutation(ref TestStruct test) {
			test.X += 5;
		}
		
		private void TestCast(ValueType v) {
			
		}
		
		private void Update() {
			// Passing the struct as a ValueType boxes a copy on every frame.
			TestCast(instance);
		}
	}
}
