public enum TutorialState
{
    changeNail1,
    changeNail2,
    doubleClickTarget1,
    doubleClickTarget2
}
