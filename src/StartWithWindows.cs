using System;

using System.Collections.Generic;
using System.IO;

namespace NetConnectTest
{
	/// <summary>
	/// Класс, отвечающий за автозапуск.
	/// </summary>
	public static class StartWithWindows
	{
		/// <summary>
		/// Добавляет автозапуск, удалив предыдущие экземпляры программы в автозапуске.
		/// </summary>
		/// <param name="allUsers">Для всех пользователей, а не для текущего.</param>
		public static void Add(bool allUsers)
		{
			// Clearing existing entries first means a repeated Add leaves a single shortcut; if
			// any removal fails, the exception stops Add before a new shortcut is saved.
			Remove(allUsers);
			
			saveToStartMenu(allUsers);
		}
		
		/// <summary>
		/// Удаляет все экземпляры программы из автозапуска.
		/// </summary>
		/// <param name="allUsers">Для всех пользователей, а не для текущего.</param>
		public static void Remove(bool allUsers)
		{
			var instances = findAllInstancesFromStartMenu(allUsers);
			
			var failed = false;
			// Every file is attempted even after a failure, so one locked shortcut does not keep
			// the others in place; a single exception is thrown afterwards.
			foreach (var instance in instances)
				try { instance.Delete(); }
				catch { failed = true; }
				
			if (failed)
				throw new CouldNotRemoveFromWindowsStartupException();
		}

		/// <summary>
		/// Set and SetStateFromOptions always work on the current user's Startup folder.
		/// </summary>
		private const bool allUsers = false;
		/// <summary>
		/// Устанавливает автозапуск.
		/// </summary>
		/// <param name="startWithWindows">Запускать ли при запуске Windows?</param>
		public static void Set(bool startWithWindows)
		{
			if (startWithWindows)
				Add(allUsers);
			else
				Remove(allUsers);
		}
		
		/// <summary>
		/// Возвращает, есть ли программа в автозапуске.
		/// </summary>
		/// <param name="allUsers">Для всех пользователей, а не для текущего.</param>
		public static bool Query(bool allUsers)
		{
			// A folder holding several matching shortcuts still reports true.
			return findAllInstancesFromStartMenu(allUsers).Count > 0;
		}
		/// <summary>
		/// Устанавливает состояние "Запускать при запуске Windows" опцию в соответствии с состоянием.
		/// </summary>
		public static void SetStateFromOptions()
		{
			var alreadyStarts = Query(allUsers);
			var shouldStart = Options.StartWithWindows;
			
			// Acting only when the saved option and the current state differ avoids rewriting or
			// deleting the shortcut on every call.
			if (shouldStart && !alreadyStarts)
				Add(allUsers);
			else if (!shouldStart && alreadyStarts)
				Remove(allUsers);
		}
		
		/// <summary>
		/// Сохраняет элемент в меню Пуск.
		/// </summary>
		/// <param name="allUsers">Сохранить для всех пользователей?</param>
		static void saveToStartMenu(bool allUsers)
		{
			new ShellLink
			{
				Target = Program.ExecutableFullPath,
				WorkingDirectory = Program.ExecutableDirectory,
				
				ShortCutFile = 
					Path.Combine(
						Windows.GetStartupFolder(allUsers),
						(new AssemblyInfoHelper()).Title + ".lnk")
			}.Save();
		}
		
		/// <summary>
		/// Ищет все экземпляры программы в папке автозапуска.
		/// </summary>
		/// <param name="allUsers">Искать ли по всем пользователям?</param>
		/// <returns>Список найденных файлов.</returns>
		static List<FileInfo> findAllInstancesFromStartMenu(bool allUsers)
		{
			var infos = new List<FileInfo>();
			
			var dir = new DirectoryInfo(Windows.GetStartupFolder(allUsers));
			foreach (var file in dir.EnumerateFiles())
			{
				// Both checks are on, so only files that Program recognises as this executable are
				// counted or deleted; other programs' shortcuts in the folder are left alone.
				if (Program.IsExecutableAssemblyPath(file.FullName, includeEquivalents: true, resolveShortcuts: true))
				{
					infos.Add(file);
				}
			}
			
			return infos;
		}
	}
	
	public class CouldNotAddToWindowsStartupException : ApplicationException
	{
		public CouldNotAddToWindowsStartupException() : base() { }
	}
	public class CouldNotRemoveFromWindowsStartupException : ApplicationException
	{
		public CouldNotRemoveFromWindowsStartupException() : base() { }
	}
	public class CouldNotQueryStartWithWindowsException : ApplicationException
	{
		public CouldNotQueryStartWithWindowsException() : base() { }
	}
}
