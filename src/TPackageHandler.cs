/*
 * Wraps a byte packet and provides the byte helpers used to build, split, compare and print
 * packets. An instance holds one array, and its indexer, GetBytes, equality and hashing all work
 * on it, so two instances with the same bytes are equal and hash alike. The static helpers work on
 * plain byte arrays. They join arrays, cut slices, compute a checksum, convert between big-endian
 * bytes and long, turn bytes into hex text and count non-overlapping copies of one packet inside a
 * longer stream.
 */
using System;
using System.Collections;
using System.Text;

namespace EMS.Lib
{
    [Serializable]
    public class TPackageHandler
    {
        #region Construction Method 构造方法
        /// <summary>
        /// 构造函数 1
        /// </summary>
        public TPackageHandler()
        {
            // An empty array rather than null, so Length, hashing and equality also work on a
            // default instance.
            this._s = new byte[0];
        }

        /// <summary>
        /// 构造函数 2
        /// </summary>
        /// <param name="s">一个或多个字节</param>
        public TPackageHandler(params byte[] s)
        {
            // When an existing array is passed, that same array is stored, not a copy. Later
            // changes made through either reference show in both.
            this._s = s;
        }
        #endregion

        #region Properties And Indexer 属性和索引
        /// <summary>
        /// 获取包内容
        /// </summary>
        public byte[] GetBytes()
        {
            // Returns the stored array itself, so writing into it changes this package, its
            // equality and its hash.
            return _s;
        }

        /// <summary>
        /// 获取包长度
        /// </summary>
        public int Length
        {
            get
            {
                return _s.Length;
            }
        }

        public override int GetHashCode()
        {
            // Starts from the length and folds in each byte as hash*31+b. Example: 0x68 0x16 gives
            // 2, then 2*31+104=166, then 166*31+22=5168. The hash depends only on content,
            // matching Equals. A package changed after it was stored as a hashtable key is no
            // longer found under its new hash.
            int hash = _s.Length;
            foreach (byte b in _s) hash = hash * 31 + b;
            return hash;
        }

        /// <summary>
        /// 按包内容比较是否相等
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public override bool Equals(object x)
        {
            // Any object that is not a TPackageHandler is unequal, including a null argument and a
            // raw byte array with the same bytes. Otherwise the content comparison decides.
            if (!(x is TPackageHandler)) return false;
            else return Compare(_s, (x as TPackageHandler)._s) == 0;
        }

        /// <summary>
        /// 根据下标读写字节值
        /// </summary>
        /// <param name="idx"></param>
        /// <returns></returns>
        public byte this[int idx]
        {
            get
            {
                // The range is checked here, so both bad reads and bad writes throw
                // IndexOutOfRangeException with this class's messages.
                if (idx > -1 && idx < this._s.Length)
                {
                    return _s[idx];
                }
                else
                {
                    throw new IndexOutOfRangeException("Indexer Error");
                }
            }
            set
            {
                if (idx > -1 && idx < _s.Length)
                {
                    _s[idx] = value;
                }
                else
                {
                    throw new IndexOutOfRangeException("the index is not valid");
                }
            }
        }
        #endregion

        #region Inner Members 内部成员域
        /// <summary>
        /// The package content. Neither the constructor nor GetBytes copies it, so it is shared
        /// with whoever supplied or fetched it.
        /// </summary>
        private byte[] _s;
        #endregion

        #region Core Methods 核心业务方法
        /// <summary>
        /// 字节数组值比较
        /// </summary>
        /// <param name="x">要比较的字节1</param>
        /// <param name="y">要比较的字节2</param>
        /// <returns>
        /// -1[x比y小]; 0[相等]; 1[x比y大]
        /// </returns>
        public static int Compare(byte[] x, byte[] y)
        {
            // Orders by length first, so a shorter array is smaller whatever its bytes. Only
            // arrays of equal length go on to a byte-by-byte comparison from index 0, with bytes
            // compared as unsigned values from 0 to 255. Neither argument may be null.
            if (x.Length < y.Length) return -1;
            else if (x.Length > y.Length) return 1;
            else
            {
                for (int i = 0; i < x.Length; i++)
                {
                    if (x[i] < y[i]) return -1;
                    if (x[i] > y[i]) return 1;
                }

                return 0;//相等
            }
        }
        #endregion

        #region Auxiliary Static Methods 辅助静态方法
        /// <summary>
        /// 切割包
        /// </summary>
        /// <param name="package"></param>
        /// <param name="start"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public static byte[] CutBytes(byte[] package, int start, int count)
        {
            try
            {
                // If start or count is negative or runs past the source, the allocation or
                // BlockCopy throws. The exception is passed on and no partial result is returned.
                byte[] bytes = new byte[count];
                Buffer.BlockCopy(package, start, bytes, 0, count);
                return bytes;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 校验和计算
        /// </summary>
        /// <param name="bytes">要计算的包</param>
        /// <returns></returns>
        public static byte GetCheckSum(byte[] bytes)
        {
            // Sums every byte into an int and keeps the low 8 bits. Example: 0x68 0x00 0x0A 0x68
            // 0x21 0x34 0x35 0xFA add up to 606, and 606 % 256 = 94 = 0x5E. An empty array gives
            // 0.
            int intRtn = 0;
            foreach (byte bytTemp in bytes)
            {
                intRtn += bytTemp;
            }
            return Convert.ToByte(intRtn % 256);
        }

        /// <summary>
        /// 连接2个字节数组
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public static byte[] Concatenate(byte[] x, byte[] y)
        {
            // Copies x and then y into a new array. Neither input is changed, and both must be
            // non-null.
            byte[] targetBytes = new byte[x.Length + y.Length];
            Buffer.BlockCopy(x, 0, targetBytes, 0, x.Length);
            Buffer.BlockCopy(y, 0, targetBytes, x.Length, y.Length);
            return targetBytes;
        }

        /// <summary>
        /// 连接1个字节
        /// </summary>
        /// <param name="x">原始包</param>
        /// <param name="y">要拼接的字节</param>
        /// <returns></returns>
        public static byte[] Concatenate(byte[] x, byte y)
        {
            // The added byte goes last, at index x.Length.
            byte[] tBytes = new byte[x.Length + 1];
            Buffer.BlockCopy(x, 0, tBytes, 0, x.Length);
            Buffer.SetByte(tBytes, x.Length, y);
            return tBytes;
        }

        /// <summary>
        /// 连接1个字节
        /// </summary>
        /// <param name="x">要拼接的字节</param>
        /// <param name="y">原始包</param>
        /// <returns></returns>
        public static byte[] Concatenate(byte x, byte[] y)
        {
            //创建目标字节
            byte[] tBytes = new byte[1 + y.Length];
            //拷贝原始字节域 -->目标字节域
            Buffer.BlockCopy(y, 0, tBytes, 1, y.Length);
            // The added byte takes index 0 after y has been copied one place to the right.
            Buffer.SetByte(tBytes, 0, x);
            return tBytes;
        }

        /// <summary>
        /// 连接2个字节
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public static byte[] Concatenate(byte x, byte y)
        {
            byte[] tBytes = new byte[2];
            Buffer.SetByte(tBytes, 0, x);
            Buffer.SetByte(tBytes, 1, y);
            return tBytes;
        }

        /// <summary>
        /// 连接多个字节数组
        /// </summary>
        /// <param name="list">集合</param>
        /// <returns></returns>
        public static byte[] Concatenate(ArrayList list)
        {
            // Starts empty and appends each element in list order, so an empty list gives an empty
            // array. Each step copies everything joined so far. An element that is not a byte[],
            // null included, makes the method throw.
            byte[] rtnBytes = new byte[0];
            foreach (object obj in list)
            {
                if (!(obj is byte[]))
                {
                    throw new Exception("ArrayList中包含非 byte[] 类型的元素！");
                }
                byte[] tBytes = obj as byte[];
                rtnBytes = Concatenate(rtnBytes, tBytes);
            }
            return rtnBytes;
        }

        /// <summary>
        /// 高位在前的字节数组转长整型
        /// </summary>
        /// <param name="bs">多个字节数组</param>
        /// <returns></returns>
        public static long ConvertBytesToLongInteger(params byte[] bs)
        {
            try
            {
                // Builds a hex string with two digits per byte, then parses it in base 16. The
                // zero padding keeps inner bytes in place: without it, 0x33 0x01 0x68 would read
                // as "33168" instead of "330168" = 3342696.
                string strRtn = "";
                foreach (byte bytTemp in bs)
                {
                    string strF = System.Convert.ToString(bytTemp, 16);
                    strRtn += strF.Length == 1 ? "0" + strF : strF;
                }
                // Up to eight bytes fit. Eight bytes with the top bit set come back negative. More
                // than eight overflow Int64, and that error is caught and turned into -1.
                return System.Convert.ToInt64(strRtn, 16);
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
                return -1;
            }
        }

        /// <summary>
        /// 长整型转字节数组
        /// </summary>
        /// <param name="value">长整型数据</param>
        /// <returns>
        /// 字节数组
        /// </returns>
        public static byte[] ConvertLongIntegerToBytes(long value)
        {
            // Zero is handled first because the loop below would count all eight bytes as leading
            // zeros and return an empty array.
            if (value == 0)
            {
                byte[] zeros = new byte[1];
                return zeros;
            }

            // On a little-endian machine BitConverter puts the least significant byte first. The
            // loop below reverses the eight bytes so the most significant comes first.
            byte[] byteOld = BitConverter.GetBytes(value);
            byte[] byteNew = new byte[byteOld.Length];

            int nCount = 0;
            bool bFlag = false;
            // nCount counts zero bytes only until the first non-zero byte sets bFlag, so inner
            // zeros stay. Example: 360 reversed is 00 00 00 00 00 00 01 68, nCount is 6, and the
            // cut keeps 01 68. 0x12005600 keeps all four bytes 12 00 56 00. A negative value has a
            // non-zero top byte, so all eight bytes are kept.
            for (int i = 0; i < byteOld.Length; ++i)
            {
                byteNew[i] = byteOld[byteOld.Length - i - 1];
                if ((!bFlag) && (byteOld[byteOld.Length - i - 1] == 0))
                {
                    ++nCount;
                }
                else
                    bFlag = true;
            }

            return CutBytes(byteNew, nCount, byteNew.Length - nCount);
        }

        /// <summary>
        /// 字节数组转字符串，中间有分隔符,如：字节是 0x68 0x52 0x00 0x01 0x00 0x00 0x00 0x00 0x68 0x36 0x00 0x36 0x16 
        /// 经过转换返回是：68 52 00 01 00 00 00 00 68 36 00 36 16   分隔符是空格(也可以是其它任意字符)
        /// </summary>
        /// <param name="package">要转换的数据包</param>
        /// <param name="separator">中间的分隔符</param>
        /// <returns>字符串。保留了2个有效位；分隔符空格在最前和最后被去除</returns>
        public static string ChangeArryToStringUseSeparator(byte[] package, char separator)
        {
            // Each byte becomes two uppercase hex digits followed by the separator. Trim removes
            // the separator from both ends, which here means only the trailing one. An empty array
            // gives an empty string.
            string localStr = "";

            foreach (byte b in package)
            {
                localStr = localStr + b.ToString("X2") + separator;
            }
            localStr = localStr.Trim(separator);
            return localStr;
        }

        /// <summary>
        /// 字节数组转字符串，无分隔符
        /// 字节 0x68 0x52 0x01 0x00 0x00 0x00 0x00 0x00 0x68 0x9c 0x00 0x9c 0x16   ---> 
        /// 字符 6852010000000000689C009C16
        /// </summary>
        /// <param name="package"></param>
        /// <returns></returns>
        public static string ChangeArryToStringNoSeparator(byte[] package)
        {
            string localStr = "";

            foreach (byte b in package)
            {
                // X2 pads single digits, so 0x0A prints as 0A. Example: 0x68 0x9C 0x16 gives
                // "689C16".
                localStr = localStr + b.ToString("X2");
            }
            return localStr;
        }

        /// <summary>
        /// 根据指定的包过滤特征包
        /// </summary>
        /// <param name="sourcePackage">源包</param>
        /// <param name="targetPackage">要捕获的特征包</param>
        /// <param name="findFirstBreak">保留参数，当前未使用</param>
        /// <returns>返回捕获包的个数</returns>
        public static int AppointedPackageFilter(byte[] sourcePackage, byte[] targetPackage, bool findFirstBreak)
        {
            System.Console.WriteLine("sourcePackage.length={0}\targetPackage.Length={1}", sourcePackage.Length, targetPackage.Length);
            int rtnInt = 0;                     //返回值，捕获包的个数
            byte[] searchBytes = new byte[0];   //接口包(已匹配的字节)

            // A source shorter than the target cannot hold even one copy, so the count is 0.
            if (sourcePackage.Length < targetPackage.Length) //如果源包的长度 < 要捕获的特征包
            {
                System.Console.WriteLine("source package length < target package length !");
                return rtnInt;
            }

            int srcHeadPoint = 0;//每一个特征包开始的下标
            int i = 0, j = 0, k = 0;//k为连续匹配的字节数
            // i is the start being tried, and k counts the bytes matched so far at that start. An
            // empty target never enters the inner loop, so it yields 0.
            for (i = 0; i < sourcePackage.Length; i++)
            {
                // The loop stops once fewer than target-length bytes remain, so i + j never passes
                // the end of the source.
                if (i + targetPackage.Length > sourcePackage.Length)//如果源包剩余的字节数 < 要匹配的特征包
                {
                    break;//退出第一层循环
                }
                //每一次匹配，都必须建立新的接口包，当匹配到最后时，更新索引
                searchBytes = new byte[0];

                for (j = 0; j < targetPackage.Length; j++)
                {
                    // At the first mismatch the attempt ends, and the outer loop moves on to the
                    // next start one byte later.
                    if (sourcePackage[i + j] == targetPackage[j])
                    {
                        if (k == 0) srcHeadPoint = i;
                        k++;
                    }
                    else
                    {
                        k = 0;
                        break;//退出匹配特征包的循环
                    }

                    // srcHeadPoint was set to i at j = 0. On a full match it becomes the index of
                    // the match's last byte, and i is moved there. The outer i++ then resumes just
                    // past the match, so matches never overlap. Example: six 0xAA bytes with
                    // target AA AA match at 0, 2 and 4 and return 3.
                    if (j == targetPackage.Length - 1)//当第j次循环为特征包末尾时，得到一个包
                    {
                        srcHeadPoint = srcHeadPoint + j;//更新源包扫描的视距 i
                        i = srcHeadPoint;               //并跳到此时的i值
                        System.Console.WriteLine("第{0}次匹配：srcPoint={1}\tsrcHeadPoint={2}\t trgPoint={3}", (rtnInt + 1), i, srcHeadPoint, j);
                        rtnInt++;
                        k = 0;                          //下一个特征包重新计数
                    }
                }
            }

            return rtnInt;
        }
        #endregion
    }
}
