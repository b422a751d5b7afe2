/// <summary>
/// Voice phrase identifiers; Empty comes first, so it is the default value.
/// </summary>
public enum VoicePhraseCode
{
    Empty,
    ItsLocked,
    Nothing,
    Ahhh,
    TheLordIsMyStrength,
    ButYouLordDoNotBeFar,
    KillEventRandom,
    EnemyDetected,
    GotHit
}
