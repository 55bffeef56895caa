// Each test plays in a newly started program: the game keeps its state in static fields, so a
// test's body runs in its own load context, with fresh copies of the game, the stand-ins and
// the host.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Belviria.Tests {
	public static class Isolated {
		class Program : AssemblyLoadContext {
			protected override Assembly Load(AssemblyName name) {
				string path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
				return name.Name.StartsWith("Belviria") || name.Name == "UnityStubs" ? LoadFromAssemblyPath(path) : null;
			}
		}

		/// <summary>Runs type.method (static, or on a new instance) in a new program.</summary>
		public static void Run(Type type, string method) {
			Type t = new Program().LoadFromAssemblyPath(type.Assembly.Location).GetType(type.FullName);
			MethodInfo m = t.GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance);
			try {
				m.Invoke(m.IsStatic ? null : Activator.CreateInstance(t), null);
			} catch(TargetInvocationException e) {
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}

		/// <summary>Called first in a test: outside a program it runs the calling test in a new one
		/// and returns true; inside, it returns false and the test goes on.</summary>
		public static bool Outside(object test, [CallerMemberName] string method = null) {
			if(AssemblyLoadContext.GetLoadContext(typeof(Isolated).Assembly) != AssemblyLoadContext.Default) return false;
			Run(test.GetType(), method);
			return true;
		}
	}
}
