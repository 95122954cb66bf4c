/// <summary>
/// A data model class that handles language changes and notifies all classes that are listening with the current language string
/// </summary>
public class LanguageDataModel
{
    const string DefaultLanguage = "English";
    public string SelectedLanguage { get; private set; } = DefaultLanguage;
    public delegate void LanguageChange(string language);
    public event LanguageChange NotifyLanguageChange;

    /// <summary>
    /// Handles setting the language data model of this object.
    /// </summary>
    /// <param name="startingLanguage"></param>
    public LanguageDataModel(string startingLanguage)
    {
        SetLanguage(startingLanguage);
    }

    /// <summary>
    /// Handles the request of setting the language for this data model.
    /// </summary>
    /// <param name="language"></param>
    public void SetLanguage(string language)
    {
        // The check is against LanguageProcessor's current language, not SelectedLanguage, so
        // setting the language that is already active changes nothing and notifies no one.
        if (LanguageProcessor.CurrentLanguage != language)
        {
            LanguageProcessor.SetLanguageHashtable(language);
            SelectedLanguage = language;

            //Invoke action for data listeners
            NotifyLanguageChange?.Invoke(language);
        }
    }
}
