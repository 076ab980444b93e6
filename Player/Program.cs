/*
 * Starts the menu scene and runs one command per line of standard input until input ends or Run
 * returns false.
 */
using System;

public static class Program
{
	public static void Main()
	{
		Host.Start();
		string line;
		while ((line = Console.ReadLine()) != null && Host.Run(line))
		{
		}
	}
}
