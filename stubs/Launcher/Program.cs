// Stand-in for the Android host's part in starting the app: it creates the activity marked
// MainLauncher and runs its lifecycle as Android would. OnCreate runs the game, whose Run blocks on
// the desktop until the window closes, so it runs on a thread of its own: OnStart and OnResume
// follow once it has set its content view, and OnPause and OnStop once the window has closed.
using System;
using System.Linq;
using System.Reflection;
using System.Threading;

using Android.App;

public static class Launcher
{
	public static void Main()
	{
		Type type = Assembly.Load("CymeLia").GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
		Activity activity = (Activity)Activator.CreateInstance(type);
		Thread main = new Thread(() => activity.PerformCreate(null));
		main.Start();
		activity.ContentViewSet.Wait();
		activity.PerformStart();
		activity.PerformResume();
		main.Join();
		activity.PerformPause();
		activity.PerformStop();
	}
}
