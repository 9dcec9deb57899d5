/*
 * Reads and writes keyed values in one INI file through the Windows profile API, and adds DES
 * encryption for single strings and for whole files. The INI path given to the constructor is used
 * by every read and write. ChangeFile picks two fixed files next to the executable and sends them
 * through EncryptFile or DecryptFile. Those two methods build both the DES key and the IV from
 * ChangeKey, so a file only decrypts with the same key string. The string methods use a fixed
 * ASCII key and IV, replace the ref argument in place, and return an empty string on success or
 * the exception message on failure.
 */
using System;
using System.Data;
using System.ServiceProcess;
using System.Windows.Forms;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;
using System.Management;
using System.Management.Instrumentation;
using System.Security.Principal;
using System.Security.Cryptography;
using System.Net.NetworkInformation;


namespace Spy
{
    public class IniFile
    {
         /// <summary>
         /// Full path of the INI file that every profile read and write targets.
         /// </summary>
         public string Path;
         // Kernel32.dll'deki API fonksiyonlarını çağırma
         [DllImport("kernel32")]
         private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);
         /// <summary>
         /// Copies at most size minus one characters into retVal, so longer values come back cut
         /// short.
         /// </summary>
         [DllImport("kernel32")]
         private static extern int GetPrivateProfileString(string section, string key, string def, System.Text.StringBuilder retVal, int size, string filePath);
         // INI DosyasI tanimlanYor
         public IniFile(string inipath)
         {
             Path = inipath;
         }
         // Ini DosyasIna Yazma Fonksiyonu
         public void IniWriteValue(string Section, string Key, string Value)
         {
             WritePrivateProfileString(Section, Key, Value, this.Path);
         }
         // Ini DosyasindaN Okuma Fonksiyonu
         public string IniReadValue(string Section, string Key)
         {
              // A missing section or key returns the default "" passed below, so an absent value
              // and an empty value look the same.
              System.Text.StringBuilder temp = new System.Text.StringBuilder(2500);
              GetPrivateProfileString(Section, Key, "", temp, 2500, this.Path);
              return temp.ToString();
        } 
        public void WriteValue(string strSouFile, string enKey, string Section, string Key, string Value)
        {
            WritePrivateProfileString(Section, Key, Value, this.Path);
        }
        public string ReadValue(string strSouFile, string enKey, string Section, string Key)
        {
            // Same lookup as IniReadValue but with a 255-character buffer, so longer values are
            // cut shorter here.
            System.Text.StringBuilder temp = new System.Text.StringBuilder(255);
            GetPrivateProfileString(Section, Key, "", temp, 255, this.Path);
            return temp.ToString();
        }



        /// <summary>
        /// 文件加密 
        /// </summary>
        /// <param name="strSouFile">待加密文件</param>
        /// <param name="strDesFile">加密后文件</param>
        /// <param name="enKey">密钥</param>
        /// <returns>加密成功或失败</returns>
        private string EncryptFile(string strSouFile, string strDesFile, string enKey)
        {
            string strReturn = "";

            //创建文件对象

            System.Security.Cryptography.DES des = new System.Security.Cryptography.DESCryptoServiceProvider();
            // The whole source file is read into one buffer sized to its length, so memory use
            // grows with the file.
            System.IO.FileStream fin = new System.IO.FileStream(strSouFile, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            // OpenOrCreate writes from the start without truncating, so bytes past the new end of
            // an existing longer file remain.
            System.IO.FileStream fout = new System.IO.FileStream(strDesFile, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Write);

            //读取输入文件到缓冲区
            int desRead = 0;
            long iFSLen;
            byte[] rgbDKey = ChangeKey(enKey); //获取密钥
            // The IV is built from the same key string, so it always equals the key bytes.
            byte[] rgbDIV = ChangeKey(enKey); //获取向量
            iFSLen = fin.Length;
            long totalRead = 0;
            byte[] rgbIn = new byte[fin.Length];

            System.Security.Cryptography.CryptoStream cs = new System.Security.Cryptography.CryptoStream(fout, des.CreateEncryptor(rgbDKey, rgbDIV), System.Security.Cryptography.CryptoStreamMode.Write);
            //根据读取长度处理文件是否超过缓冲区大小
            while (totalRead < iFSLen)
            {
                // Adding the full length to totalRead makes the loop run once for any non-empty
                // file; for an empty file it never runs and the method returns "".
                desRead = fin.Read(rgbIn, 0, (System.Convert.ToInt32(fin.Length)));
                cs.Write(rgbIn, 0, desRead);
                totalRead += iFSLen;
                strReturn = "加密成功";
            }

            //关闭文件对象
            cs.Close();
            // The crypto stream is closed first so its final padded block is written before the
            // underlying file closes.
            fout.Close();
            fin.Close();

            return strReturn;
        }




        /// <summary>
        /// 文件解密
        /// </summary>
        /// <param name="strSouFile">加密过的文件</param>
        /// <param name="strDesFile">解密后的文件</param>
        /// <param name="enKey">密钥</param>
        /// <returns>解密成功或失败</returns>
        private string DecryptFile(string strSouFile, string strDesFile, string enKey)
        {
            string strReturn = "";

            //创建文件对象

            System.Security.Cryptography.DES des = new System.Security.Cryptography.DESCryptoServiceProvider();
            System.IO.FileStream fin = new System.IO.FileStream(strSouFile, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            System.IO.FileStream fout = new System.IO.FileStream(strDesFile, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Write);
            System.Security.Cryptography.CryptoStream cs;
            //读取输入文件到缓冲区
            int desRead = 0;

            byte[] rgbDKey = ChangeKey(enKey);//获取密钥
            byte[] rgbDIV = ChangeKey(enKey);//获取向量

            // DecryptFile needs the same key string used by EncryptFile, because both the key and
            // the IV come from ChangeKey.
            long iFSlen = fin.Length;
            long totalRead = 0;
            byte[] rgbIn = new byte[fin.Length];
            //根据读取长度处理文件是否超过缓冲区大小

            try
            {
                // A wrong key or damaged ciphertext usually surfaces as a padding exception when
                // cs closes, which the catch turns into the returned message.
                cs = new System.Security.Cryptography.CryptoStream(fout, des.CreateDecryptor(rgbDKey, rgbDIV), System.Security.Cryptography.CryptoStreamMode.Write);
                while (totalRead < iFSlen)
                {
                    desRead = fin.Read(rgbIn, 0, (System.Convert.ToInt32(fin.Length)));
                    cs.Write(rgbIn, 0, desRead);
                    totalRead += iFSlen;
                    strReturn = "";
                }
                //关闭文件对象
                cs.Close();
                fout.Close();
                fin.Close();
            }
            catch (System.Exception error)
            {
                //----关键是文件不存在时，fout没有正确关闭---------
                fout.Close();
                fin.Close();//加了这2句之后就解除了文件占用了
                return error.Message;
            }
            return strReturn;
        }


        #region 字符串加密和解密


        /// <summary>
        /// 加密字符串
        /// </summary>
        /// <param name="strValue">字符串</param>
        /// <returns>为空时加密成功</returns>
        public string EncryptString(ref string strValue)
        {
            string strReturn = "";
            try
            {
                //创建加密类算法对象
                System.Security.Cryptography.DESCryptoServiceProvider cryptoProvider = new System.Security.Cryptography.DESCryptoServiceProvider();
                // DES needs exactly 8 bytes for both the key and the IV, so these ASCII strings
                // must stay 8 characters long.
                cryptoProvider.Key = Encoding.ASCII.GetBytes("CHANGEME");
                cryptoProvider.IV = Encoding.ASCII.GetBytes("CHANGEME");

                //对字符串处理
                MemoryStream ms = new MemoryStream();
                CryptoStream cs = new CryptoStream(ms, cryptoProvider.CreateEncryptor(), CryptoStreamMode.Write);
                StreamWriter sw = new StreamWriter(cs);
                sw.Write(strValue);
                sw.Flush();
                // FlushFinalBlock adds the last padded block; without it the ciphertext would be
                // incomplete and would not decrypt.
                cs.FlushFinalBlock();
                // GetBuffer can be longer than the data written, so only the first ms.Length bytes
                // are Base64-encoded.
                ms.Flush();
                //转成base64
                strValue = System.Convert.ToBase64String(ms.GetBuffer(), 0, (int)ms.Length);
            }
            catch (System.Exception error)
            {
                return error.Message;
            }
            return strReturn;
        }


        /// <summary>
        /// 解密字符串
        /// </summary>
        /// <param name="strValue">字符串</param>
        /// <returns>为空时解密成功</returns>
        public string DecryptString(ref string strValue)
        {
            string strReturn = "";
            try
            {
                //创建加密类算法对象
                System.Security.Cryptography.DESCryptoServiceProvider cryptoProvider = new System.Security.Cryptography.DESCryptoServiceProvider();
                cryptoProvider.Key = Encoding.ASCII.GetBytes("CHANGEME");
                cryptoProvider.IV = Encoding.ASCII.GetBytes("CHANGEME");

                //对字符串解密
                byte[] buffer = Convert.FromBase64String(strValue);
                MemoryStream ms = new MemoryStream(buffer);
                CryptoStream cs = new CryptoStream(ms, cryptoProvider.CreateDecryptor(), CryptoStreamMode.Read);
                StreamReader sr = new StreamReader(cs);
                strValue = sr.ReadToEnd();
            }
            catch (System.Exception error)
            {
                return error.Message;
            }
            return strReturn;
        }
        #endregion

        //行式密钥类型转换方式
        private byte[] ChangeKey(string strKey)
        {
            // iKey trails iIndex by one step, so each pass checks the character at the previous
            // index.
            int iKey = 0;
            for (int iIndex = 0; iIndex < 19; iIndex++)
            {
                // Loop stops once iIndex passes the key length, and never goes beyond 19
                // positions.
                if (iIndex > strKey.Length)
                {
                    break;
                }
                if (!char.IsNumber(strKey, iKey))
                {
                    string strValue = "";
                    strValue = strKey.Substring(iKey, 1);
                    char c = System.Convert.ToChar(strValue);

                    // A non-digit character is replaced by its numeric code written as decimal
                    // digits, which makes the string longer.
                    strKey = (strKey.Substring(0, iKey) + (short)c + strKey.Substring(iKey + 1));
                }
                iKey = iIndex;

            }
            // Right-pads with zeros to at least 19 digits, for example "12" becomes
            // "1200000000000000000", which fits in Int64.
            while (strKey.Length < 19)
            {
                strKey += "0";
            }

            // Converting the Int64 gives exactly 8 bytes, the size DES needs; a digit string above
            // Int64.MaxValue or containing other characters throws here.
            byte[] key = System.BitConverter.GetBytes(System.Convert.ToInt64(strKey));
            return key;
        }
        /// <summary>
        /// 倒换文件，未处理错误的逻辑
        /// </summary>
        /// <param name="strMode">Encrypt 倒换Conn.ini为EnConn.ini Decrypt 倒换EnConn.ini为Conn.ini</param>
        /// <returns></returns>
        public string ChangeFile(string strMode)
        {
            string strReturn = "";

            string path = Application.StartupPath + "\\Conn.ini";
            string path1 = Application.StartupPath + "\\EnConn.ini";
            // Only the exact text "Encrypt" encrypts; any other mode, including null, decrypts
            // EnConn.ina back into Conn.ini.
            if (strMode == "Encrypt")
            {
                // The path given to this IniFile does not matter here, because EncryptFile and
                // DecryptFile take their file paths as arguments.
                IniFile ini = new IniFile(path);
                strReturn = ini.EncryptFile(path, path1, "CHANGEME");
            }
            else
            {
                IniFile ini = new IniFile(path1);
                strReturn = ini.DecryptFile(path1, path, "CHANGEME");
            }
            return strReturn;

        }




    }
}
