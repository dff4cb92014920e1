/*
 * Keeps the scene names as strings in one place for code that loads scenes by name.
 */
using UnityEngine;

public static class SceneNames
{
    public static string SplashScene = "Splash";
    public static string MainMenu = "MainMenu";
    public static string GameplayScene = "Gameplay";
    public static string LoadingScene = "LoadingScene";
}
