/// <summary>
/// Uses DialogPopupModel's behaviour unchanged; a separate type lets it be told apart.
/// </summary>
public class ConfirmationPopupModel : DialogPopupModel
{
    
}
