public class AppleMusicViewBase : WUL.Ctrls.GUserControl, IEventBus
{
}
