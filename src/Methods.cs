public class Methods {

    public static bool isPausedVar;
}
