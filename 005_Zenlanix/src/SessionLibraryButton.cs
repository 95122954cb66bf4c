/*
 * Button that also exposes an arrow Image for assignment in the Inspector.
 */
using UnityEngine.UI;

public class SessionLibraryButton : Button
{
    public Image ArrowImage;
}
