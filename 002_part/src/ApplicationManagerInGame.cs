using BelmeZa;

// Not the game's file: ApplicationManager (002_part/src/ApplicationManager.cs) needs the
// AllalorManager attribute and the ConsolePlusAlert plug-in, which are not in the build yet, so this
// holds only the state CustomAudioManager reads. The issue that brings ApplicationManager.cs in
// deletes this file.
public class ApplicationManager : MonoSingleton<ApplicationManager>
{
	public bool m_IsInGame;
}
