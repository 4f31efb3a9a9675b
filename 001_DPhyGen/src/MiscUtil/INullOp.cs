/*
 * Generic interface with a value check and a ref accumulator update returning bool.
 */
namespace MiscUtil {
    internal interface INullOp<T> {
        bool HasValue(T value);
        bool AddIfNotNull(ref T accumulator, T value);
    }
}
