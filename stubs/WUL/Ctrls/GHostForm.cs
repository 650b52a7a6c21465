// Stand-in for the WUL UI library: GHostForm, the skinned form that hosts G controls.
namespace WUL.Ctrls
{
    public class GHostForm : WUL.Forms.SkinForm
    {
    }
}
