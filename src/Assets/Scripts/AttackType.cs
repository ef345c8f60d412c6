/// <summary>
/// Three attack kinds: rock, paper and scissor.
/// </summary>
public enum AttackType
{
  rock,
  paper,
  scissor,
}
