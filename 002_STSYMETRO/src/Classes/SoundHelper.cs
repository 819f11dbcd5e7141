namespace ST.SYMETRO.Classes
{
    /// <summary>
    /// Sound helper class.
    /// </summary>
    internal class SoundHelper
    {
        /// <summary>
        /// Plays a sound.
        /// </summary>
        public static void PlaySound()
        {
            System.Media.SoundPlayer player = new System.Media.SoundPlayer();

            // The sound is played from the embedded Ring resource data, not from a file.
            player.Stream = new System.IO.MemoryStream(ST.SYMETRO.Properties.Resources.Ring);
            player.Play();
        }
    }
}
