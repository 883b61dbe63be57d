/*
 * Declares a float Value plus float and int Range(min, max) overloads.
 */
namespace Framework
{
    public interface IRandom
    {
        float Value { get; }

        float Range(float min, float max);

        int Range(int min, int max);
    }
}
