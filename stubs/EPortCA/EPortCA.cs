// Stand-in for the E-Port IC card and its CA client (a device): the card in the reader is read from a small
// key=value file (card.txt beside this assembly, or the file given to the constructor).
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using com.obvolor.eportca.interfacedefination;

namespace com.obvolor.eportca
{
    public class EPortCA : IEPortCA
    {
        private readonly string cardFile;
        private Dictionary<string, string> card;

        public EPortCA() : this(Path.Combine(Path.GetDirectoryName(typeof(EPortCA).Assembly.Location), "card.txt"))
        {
        }

        public EPortCA(string cardFile)
        {
            this.cardFile = cardFile;
        }

        /// <summary>The card's password (the host asks the user for it; the stand-in host reads it from the card file).</summary>
        public string Password
        {
            get { this.Init(); return this.card["Password"]; }
        }

        public void Init()
        {
            this.card = new Dictionary<string, string>();
            foreach (string line in File.ReadAllLines(this.cardFile, Encoding.UTF8))
            {
                int eq = line.IndexOf('=');
                if (!line.StartsWith("#") && eq > 0)
                {
                    this.card[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
                }
            }
        }

        public Result AchieveCALink(string[] command)
        {
            if (this.card == null)
            {
                return Answer(false, "读卡器未初始化");
            }
            switch (command[0])
            {
                case "VERIFYPASSWD":
                    return command[1] == this.card["Password"] ? Answer(true, "") : Answer(false, "IC卡密码错误");
                case "GETICCODE":
                    return Answer(true, this.card["CardNo"]);
                case "GETUNITINFOCERT":
                    return Answer(true, this.card["CertNo"]);
                case "ISPRIVCARD":
                    return Answer(true, this.card["PrivCard"] == "true" ? "1" : "0");
                case "SIGNDATA":
                    if (command[2] != this.card["Password"])
                    {
                        return Answer(false, "IC卡密码错误");
                    }
                    return Answer(true, Sign(this.card["CardNo"], this.card["CertNo"], command[3]));
            }
            return Answer(false, "不支持的命令: " + command[0]);
        }

        public void release()
        {
            this.card = null;
        }

        /// <summary>The signature a server checks: SHA-1 over card number, certificate number and data, in Base64.</summary>
        public static string Sign(string cardNo, string certNo, string data)
        {
            using (SHA1 sha = SHA1.Create())
            {
                return Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(cardNo + "|" + certNo + "|" + data)));
            }
        }

        private static Result Answer(bool succeeded, string info)
        {
            Result result = new Result();
            result.blnSucced = succeeded;
            result.strInfo = info;
            return result;
        }
    }
}
