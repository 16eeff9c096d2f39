// Saved in the settings as its number. English and Russian keep the numbers of the language lists
// in the settings screens (0 English, 1 Russian); the others follow.
public enum GameLanguage
{
    English,
    Russian,
    Chinese,
    French,
    German,
    Japanese,
    Spanish
}
