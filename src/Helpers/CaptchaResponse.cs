namespace LANRENEX.Helpers
{
    /// <summary>
    /// Setup the captcha class to handle the service response.
    /// </summary>
    public class CaptchaResponse
    {
        /// <summary>
        /// Lower-case name matches the JSON field of the captcha service reply so the deserializer
        /// can bind it.
        /// </summary>
        public bool success { get; set; }
    }
}
