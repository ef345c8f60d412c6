/// <summary>
/// Ten fixed names, from steve to leo.
/// </summary>
enum AIName
{
  steve,
  jack,
  mike,
  john,
  neo,
  blue,
  red,
  aldo,
  joni,
  leo
}
