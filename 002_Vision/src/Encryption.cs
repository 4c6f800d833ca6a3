using MethodDecorator.Fody.Interfaces;
using System;
using System.Reflection;
using System.Text;

namespace Vision
{
    public static class Encryption
    {
        private static readonly string key = "YOUR_ENCRYPTION_KEY";
        [AddToLog]
        public static string Encrypt(string input)
        {
            MethodBase methodBase = typeof(Encryption).GetMethod("Encrypt", new Type[] { typeof(string) });
            var attributes = Attribute.GetCustomAttributes(methodBase, typeof(AddToLogAttribute));
            // Takes the last AddToLog attribute found and initialises it with a null instance,
            // since the method is static, and the input as its only argument.
            AddToLogAttribute atrLog = ((AddToLogAttribute)attributes[attributes.Length - 1]);
            atrLog.Init(null, methodBase, new object[] { input });
            atrLog.OnEntry();

            try
            {
                StringBuilder result = new StringBuilder();
                for (int i = 0; i < input.Length; i++)
                {
                    // The key index wraps with modulo: for a key of length n, character n reuses
                    // key[0]. The output length always equals the input length.
                    result.Append((char)(input[i] ^ key[i % key.Length]));
                }
                string rt = result.ToString();
                atrLog.OnExit();
                return rt;
            }
            catch (Exception ex)
            {
                // A null input fails at input.Length and is logged here before being rethrown.
                atrLog.OnException(ex);
                throw;
            }


        }

        [AddToLog]
        public static string Decrypt(string input)
        {
            // Đơn giản là gọi hàm Encrypt, vì algorithm này đối xứng
            MethodBase methodBase = typeof(Encryption).GetMethod("Decrypt", new Type[] { typeof(string) });
            var attributes = Attribute.GetCustomAttributes(methodBase, typeof(AddToLogAttribute));
            AddToLogAttribute atrLog = ((AddToLogAttribute)attributes[attributes.Length - 1]);
            atrLog.Init(null, methodBase, new object[] { input });
            atrLog.OnEntry();

            try
            {
                // This nested call logs its own entry and exit inside Decrypt's.
                string rt = Encrypt(input);
                atrLog.OnExit();
                return rt;
            }
            catch (Exception ex)
            {
                atrLog.OnException(ex);
                throw;
            }

        }
    }
}
