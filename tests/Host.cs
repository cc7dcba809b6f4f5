using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as the example host does, in a fresh save folder, and captures what it prints.</summary>
public static class Host
{
	public static StringWriter output;

	public static string Start(string folder = null)
	{
		folder = folder ?? Path.Combine(Path.GetTempPath(), "trial-tests", Guid.NewGuid().ToString());
		output = new StringWriter();
		Console.SetOut(output);
		OpenFeintFacade.submitted.Clear();
		Program.Setup(folder);
		Program.Frames(5);
		return folder;
	}

	/// <summary>Runs command lines and returns what they printed.</summary>
	public static string Run(params string[] lines)
	{
		output.GetStringBuilder().Clear();
		foreach (string line in lines) Program.Run(line);
		return output.ToString();
	}

	/// <summary>From the menu into level 3 of pack 1, resting at the start.</summary>
	public static void Ride()
	{
		Start();
		Run("click Play", "click Pack 1", "click 3", "wait 0.5");
	}

	public static T Find<T>() where T : Component { return (T)UnityEngine.Object.FindObjectOfType(typeof(T)); }
	public static string Screen() { return string.Join(" ", GUI.drawn); }
}
