/*
 * Declares a cache keyed by one object or by a main and sub key pair, with clearing by key or of
 * everything.
 */
using System;

namespace SelroLia.Cache
{
	public interface ICache
  {
    Object getItem(Object key);
    void addItem(Object key, Object val);
    void addItem(Object mainKey, Object subKey, Object val);
    Object getItem(Object mainKey, Object subKey);
    void clearItem(Object key);
    void clearItem(Object key, Object subKey);
    void clearAll();
	}
}
