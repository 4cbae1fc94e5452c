/*
 * Holds one process-wide key/value table behind a singleton. GetInstance returns the single Cache,
 * and its indexer and Keys read and write one static Hashtable that every caller shares. Reading a
 * key that was never stored yields null instead of throwing.
 */
using System.Collections;

namespace EasyDataTransfer
{
    /// <summary>
    /// キャッシュクラス
    /// </summary>
    public class Cache
    {
        /// <summary>
        /// Static, so all callers share this one table. Each accessor creates a new empty table if
        /// the field is ever null.
        /// </summary>
        private static IDictionary m_context = new Hashtable();
        private static readonly Cache instance = new Cache();
        /// <summary>
        /// コンストラクタ
        /// </summary>
        private Cache()
        { 
        }
        /// <summary>
        /// インスタンス取得
        /// </summary>
        /// <returns>インスタンス</returns>
        public static Cache GetInstance()
        {
            return Cache.instance;
        }
        /// <summary>
        /// インデクサ
        /// </summary>
        /// <param name="key">データを使用するキー</param>
        /// <returns>HashTableオブジェクト</returns>
        public object this[object key]
        {
            get
            {
                if (m_context == null) m_context = new Hashtable();
                // Hashtable returns null for a missing key, so callers cannot tell a missing key
                // from one stored with a null value.
                return m_context[key];
            }
            set
            {
                if (m_context == null) m_context = new Hashtable();
                m_context[key] = value;
            }
        }

        /// <summary>
        /// キーオブジェクト取得
        /// </summary>
        public ICollection Keys
        {
            get
            {
                if (m_context == null) m_context = new Hashtable();
                // This is the live key collection of the table, not a copy.
                return m_context.Keys;
            }
        }
    }
}
