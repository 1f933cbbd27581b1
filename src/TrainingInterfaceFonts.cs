/*
 * Holds three required fonts and hands out the one matching a language.
 */
using UnityEngine;

namespace AimTraining
{
    /// <summary>The UI's Chinese, Japanese, and Korean faces.</summary>
    public sealed class TrainingInterfaceFonts
    {
        readonly Font chinese, japanese, korean;

        public TrainingInterfaceFonts(Font chinese, Font japanese, Font korean)
        {
            // Rejecting any null font here ensures Get never returns null.
            if (chinese == null || japanese == null || korean == null)
                throw new System.InvalidOperationException("Assign the three bundled interface fonts in TrainingBootstrap.");
            this.chinese = chinese;
            this.japanese = japanese;
            this.korean = korean;
        }

        /// <summary>
        /// Korean and Japanese get their own fonts, and every other language falls back to the
        /// Chinese font.
        /// </summary>
        public Font Get(GameLanguage language) =>
            language == GameLanguage.Korean ? korean : language == GameLanguage.Japanese ? japanese : chinese;
    }
}
