using Models.Workflow;
using System.Globalization;

namespace DAL.Workflow.ApplicationContext
{
    public static class AppConfiguration
    {
        /// <summary>Arabic when the current UI culture is Arabic, English otherwise.</summary>
        public static Languages CurrentLanguage =>
            CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ar" ? Languages.Arabic : Languages.English;
    }
}
