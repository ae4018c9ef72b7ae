// Social login provider.
public enum Provider
{
    Facebook,
    Twitter,
    Google,
    Guest
}
