/*
 * Maps each cache name to its process-wide singleton cache, and lets startup create those caches
 * before the first lookup.
 */
using SelroLia.Exceptions;

namespace SelroLia.Cache {
    public class CacheFactory {
        public enum CacheName : short {ContactsView};

        static private CacheFactory _me = new CacheFactory();

        static public CacheFactory getInstance() {
            return _me;
        }

        public ICache getCache(CacheName name) {
            switch (name) {
                case CacheName.ContactsView:
                    return ContactsCache.getInstance();
            }

            // This is reached only by enum values with no case above, such as an integer cast to
            // CacheName.
            throw new BaseException("Cache name not defined: " + name);
        }

        public void initialize() {
            ContactsCache.getInstance();
        }

        private CacheFactory() {}

    }
}
