/*
 * Reads a DLL from streaming assets and loads it from bytes. It then constructs TestAssemblyClass
 * through its int constructor with 5, calls Add with 2 and logs the result.
 */
using System.Reflection;
using UnityEngine;
using System.IO;
using Common;

namespace Game {
	class TestLoadAssembly : MonoBehaviour {
		private bool loaded = false;

		private Assembly assembly;

		private object instance;
		
		private void Start() {
			var path = Application.streamingAssetsPath + "/BaseGame/Code/TestUnityAssembly.dll";
			Debug.Log("Path: "+path);
			var data = File.ReadAllBytes(path);
			assembly = LoadAssembly(data);
			Assertion.AssertNotNull(assembly);
			Debug.Log("Assembly loaded!");
			var testType = assembly.GetType("TestUnityAssembly.TestAssemblyClass");
			Assertion.AssertNotNull(testType);
			var constructorInfo = testType.GetConstructor(new[] { typeof(int) });
			if(constructorInfo != null) {
				instance = constructorInfo.Invoke(new object[] { 5 });
				var invokeMethodInfo = testType.GetMethod("Add");
				// The cast expects Add to return an int; any other return type throws here.
				var result = (int)invokeMethodInfo.Invoke(instance,new object[]{2});
				Debug.Log("Result: "+result);
			}
			else {
				Debug.LogError("Can't find constructor");
			}
		}
		
		/// <summary>
		/// Logs the message of any load exception and returns null, so a failed load shows up at
		/// the caller's null assertion.
		/// </summary>
		private Assembly LoadAssembly(byte[] bytes) {
			try {
				return Assembly.Load(bytes);
			}
			catch(System.Exception e) {
				Debug.LogError(e.Message);
				return null;
			}
		}
	}
}
