/// <summary>
/// Two kinds of sound pocket: Additive (0) or Subtractive (1).
/// </summary>
public enum SoundPocketType
{
  Additive,
  Subtractive
}
