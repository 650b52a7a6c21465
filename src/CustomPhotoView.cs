/*
 * Declares a subclass of GPhotoView that adds no members.
 */
using WUL.Ctrls;

public class CustomPhotoView : WUL.Ctrls.GPhotoView
{
}
