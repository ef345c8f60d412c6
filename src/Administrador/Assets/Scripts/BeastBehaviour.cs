public enum BeastAnger
{
    sleepy,
    angry,
    rampage
}
