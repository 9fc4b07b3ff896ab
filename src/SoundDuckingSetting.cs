/// <summary>
/// Which audio is ducked: nothing, only sound effects, only music, or all of it.
/// </summary>
public enum SoundDuckingSetting
{
  DoNotDuck,
  OnlyDuckSFX,
  OnlyDuckMusic,
  DuckAll
}
