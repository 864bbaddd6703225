// Stand-in for Unity's UnityEngine.MonoBehaviour (Unity engine scripting base): coroutines started by routine or by name.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		/// <summary>Runs the routine to its first yield at once; null (with an error) when the object is inactive.</summary>
		public Coroutine StartCoroutine(IEnumerator routine) { return Coroutines.Start(this, routine, null); }

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			for (System.Type ty = GetType(); ty != null && ty != typeof(MonoBehaviour); ty = ty.BaseType)
				foreach (MethodInfo m in ty.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != methodName || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) continue;
					int n = m.GetParameters().Length;
					if (n > 1) continue;
					if (!go.activeInHierarchy) return Coroutines.Start(this, null, methodName);
					var routine = (IEnumerator)World.Invoke(m, this, n == 1 ? new[] { value } : new object[0]);
					return Coroutines.Start(this, routine, methodName);
				}
			Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
			return null;
		}

		public void StopCoroutine(string methodName) { Coroutines.Stop(this, c => c.methodName == methodName); }
		public void StopAllCoroutines() { Coroutines.Stop(this, c => true); }
	}
}
