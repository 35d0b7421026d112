namespace Theatre
{
    /// <summary>
    /// The device's speech, implemented by the platform and fetched through DependencyService.
    /// </summary>
    public interface ITextToSpeech {
        void Speak (string text, string language, float speed, float pitch, string voiceName);
    }
}
