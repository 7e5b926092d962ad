/*
 * Each read of _pNew returns 0, 1, 2 and so on; Reset restarts.
 */
namespace PrinoLix {
    public class SimpleIntegerIdGenerator {
        private int _next;
        public int _pNew { get { return _next++; } }
        public void Reset() { _next = 0; }
    }
}
