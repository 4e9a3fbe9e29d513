/*
 * Converts and formats storage sizes, dates, ratings and text for display and text-to-speech in
 * the store UI. Sizes travel as strings: ConvertSize turns a number with a unit suffix or a
 * separate unit into bytes, then rescales it to a requested or automatically chosen unit, and
 * CompareSize compares two sizes by converting both to bytes through it. CalcAppSize estimates the
 * space a package needs from its extension, while FormatSize and FormatSizeForTTS render a byte
 * count with two decimals. Other helpers turn a rating string into a half-step star count and star
 * markup, cut TTS text to a byte limit, and order date parts by country and DTV type. Every method
 * is static and the class holds no state.
 */
using Tizen.TV.System;
using System;
using System.IO.Compression;
using System.Runtime.Loader;
using System.Text.Json;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Tizen.Applications;
using System.Linq;

namespace Tizen.TV.Service.CommonStore
{
    public class ConvertFunction
    {
        /// <summary>
        /// A unit suffix inside size ("1.5GB", "300KB", "12B") takes priority over inUnit; without
        /// a suffix, inUnit names the unit, and any other inUnit means the number is already in
        /// bytes. Returns the number rounded to two decimals, with outUnit appended only when
        /// bNeedOutUnit is set.
        /// </summary>
        public static string ConvertSize(string size, string inUnit = "", string outUnit = "", bool bNeedOutUnit = false, bool bNeedBlank = false)
        {
            var msg = "size: " + size + ",outUnit: " + outUnit + ",bNeedOutUnit: " + bNeedOutUnit.ToString() + ",bNeedBlank: " + bNeedBlank.ToString();
            AppsLogger.I(msg);

            double nSize_Byte = 0;
            // Suffixes are tested GB, MB, KB, then B, so "5MB" is handled by the MB branch before
            // the bare B test can match it. The number is the text before the suffix's first
            // letter: "1.5GB" parses as 1.5 and becomes 1610612736 bytes.
            if (size.IndexOf("GB") != -1)
            {
                nSize_Byte = double.Parse(size.Substring(0, size.IndexOf('G')), CultureInfo.InvariantCulture);
                nSize_Byte *= 1073741824d;
            }
            else if (size.IndexOf("MB") != -1)
            {
                nSize_Byte = double.Parse(size.Substring(0, size.IndexOf('M')), CultureInfo.InvariantCulture);
                nSize_Byte *= 1048576d;
            }
            else if (size.IndexOf("KB") != -1)
            {
                nSize_Byte = double.Parse(size.Substring(0, size.IndexOf('K')), CultureInfo.InvariantCulture);
                nSize_Byte *= 1024d;
            }
            else if (size.IndexOf("B") != -1)
            {
                nSize_Byte = double.Parse(size.Substring(0, size.IndexOf('B')), CultureInfo.InvariantCulture);
            }
            else if (inUnit == "GB")
            {
                nSize_Byte = double.Parse(size, CultureInfo.InvariantCulture);
                nSize_Byte *= 1073741824d;
            }
            else if (inUnit == "MB")
            {
                nSize_Byte = double.Parse(size, CultureInfo.InvariantCulture);
                nSize_Byte *= 1048576d;
            }
            else if (inUnit == "KB")
            {
                nSize_Byte = double.Parse(size, CultureInfo.InvariantCulture);
                nSize_Byte *= 1024d;
            }
            else
            {
                nSize_Byte = double.Parse(size, CultureInfo.InvariantCulture);
            }

            // A given outUnit of GB, MB or KB forces that unit, while an empty outUnit picks the
            // largest unit the value reaches. For example, 3145728 bytes with outUnit "" becomes 3
            // MB. Any other outUnit, including "B", falls through to bytes.
            if (outUnit == "GB" || (outUnit == "" && nSize_Byte >= 1073741824d))
            {
                nSize_Byte /= 1073741824d;
                outUnit = "GB";
            }
            else if (outUnit == "MB" || (outUnit == "" && nSize_Byte >= 1048576d))
            {
                nSize_Byte /= 1048576d;
                outUnit = "MB";
            }
            else if (outUnit == "KB" || (outUnit == "" && nSize_Byte >= 1024d))
            {
                nSize_Byte /= 1024d;
                outUnit = "KB";
            }
            else
            {
                outUnit = "B";
            }

            // en-US formatting writes a dot as the decimal separator, so CompareSize can parse the
            // result back with the invariant culture.
            nSize_Byte = Math.Round(nSize_Byte, 2);
            string retVal = nSize_Byte.ToString(new CultureInfo("en-US"));
            if (bNeedOutUnit)
            {
                if (bNeedBlank)
                {
                    retVal += " ";
                }

                retVal += outUnit;
            }

            AppsLogger.I("after converted, size: " + retVal);

            return retVal;
        }

        /// <summary>
        /// Returns true when size1 is at least size2. Both sides go through ConvertSize with
        /// outUnit "B", so they are compared in bytes. For example, "1GB" against "1000MB" compares
        /// 1073741824 with 1048576000 and returns true.
        /// </summary>
        public static bool CompareSize(string size1, string size2, string unit1 = "", string unit2 = "")
        {
            var msg = "size1: " + size1 + ",size2: " + size2 + ",unit1: " + unit1 + ",unit2: " + unit2;
            AppsLogger.I(msg);
            double nBasevalue = double.Parse(ConvertSize(size1, unit1, "B"), CultureInfo.InvariantCulture);
            double nNewvalue = double.Parse(ConvertSize(size2, unit2, "B"), CultureInfo.InvariantCulture);

            return nBasevalue >= nNewvalue ? true : false;
        }

        /// <summary>
        /// Estimates the bytes needed for a package from fileSize in bytes. An installed app uses
        /// fileSize unchanged. Otherwise the extension, all lowercase or all uppercase, picks the
        /// rule: wgt doubles fileSize, tmg adds 10 MiB, tpk adds fileDecompSize, tmk doubles and
        /// adds 10 MiB, and any other extension adds both fileDecompSize and 10 MiB. For example,
        /// tmk with "1048576" gives 2097152 + 10485760 = 12582912. fileDecompSize must hold a
        /// number for tpk and the default case, because it is parsed there.
        /// </summary>
        public static string CalcAppSize(string fileSize, string fileDecompSize = "", string fileExtension = "", bool isInstalled = false)
        {
            var msg = "CalcAppSize, fileSize: " + fileSize + ",fileDecompSize:" + fileDecompSize + ",fileExtension:" + fileExtension + ",isInstalled:" + isInstalled.ToString();
            AppsLogger.I(msg);

            string result = "";
            if (isInstalled)
            {
                result = double.Parse(fileSize, CultureInfo.InvariantCulture).ToString();
            }
            else
            {
                switch (fileExtension)
                {
                    case "wgt":
                    case "WGT":
                        result = (double.Parse(fileSize, CultureInfo.InvariantCulture) * 2).ToString();
                        break;
                    case "tmg":
                    case "TMG":
                        result = (double.Parse(fileSize, CultureInfo.InvariantCulture) + 1048576d * 10).ToString();
                        break;
                    case "tpk":
                    case "TPK":
                        result = (double.Parse(fileSize, CultureInfo.InvariantCulture) + double.Parse(fileDecompSize, CultureInfo.InvariantCulture)).ToString();
                        break;
                    case "tmk":
                    case "TMK":
                        result = (double.Parse(fileSize, CultureInfo.InvariantCulture) * 2 + 1048576d * 10).ToString();
                        break;
                    default:
                        result = (double.Parse(fileSize, CultureInfo.InvariantCulture) + double.Parse(fileDecompSize, CultureInfo.InvariantCulture) + 1048576d * 10).ToString();
                        break;
                }
            }

            AppsLogger.Log("result: " + result);

            return result;
        }

        /// <summary>
        /// Renders a byte count with two decimals and the largest unit it reaches: "1536" gives
        /// "1.50KB" and "512" gives "512.00bytes". Null or empty input returns an empty string.
        /// </summary>
        public static string FormatSize(string fileSize)
        {
            StringBuilder buffer = new StringBuilder();
            if (fileSize != null && fileSize.Length > 0)
            {
                double size = double.Parse(fileSize, CultureInfo.InvariantCulture);

                if (size >= 1073741824d)
                {
                    buffer.Clear().Append((size / 1073741824d).ToString("F2", new CultureInfo("en-US"))).Append("GB");
                }
                else if (size >= 1048576d)
                {
                    buffer.Clear().Append((size / 1048576d).ToString("F2", new CultureInfo("en-US"))).Append("MB");
                }
                else if (size >= 1024d)
                {
                    buffer.Clear().Append((size / 1024d).ToString("F2", new CultureInfo("en-US"))).Append("KB");
                }
                else
                {
                    buffer.Clear().Append(size.ToString("F2", new CultureInfo("en-US"))).Append("bytes");
                }
            }

            AppsLogger.I("result: " + buffer);

            return buffer.ToString();
        }

        /// <summary>
        /// Uses the same thresholds as FormatSize, but the GB, MB and KB unit words come from
        /// localized resources and follow a space, so speech reads a word instead of an
        /// abbreviation. Values under 1024 still end in the literal "bytes".
        /// </summary>
        public static string FormatSizeForTTS(string fileSize)
        {
            StringBuilder buffer = new StringBuilder();
            if (fileSize != null && fileSize.Length > 0)
            {
                double size = double.Parse(fileSize, CultureInfo.InvariantCulture);

                if (size >= 1073741824d)
                {
                    buffer.Clear().Append((size / 1073741824d).ToString("F2", new CultureInfo("en-US"))).Append(" ").Append(StoreResources.GetText("TV_SID_APPS_CANOV_GIGABYTE"));
                }
                else if (size >= 1048576d)
                {
                    buffer.Clear().Append((size / 1048576d).ToString("F2", new CultureInfo("en-US"))).Append(" ").Append(StoreResources.GetText("TV_SID_APPS_MEGABYTE"));
                }
                else if (size >= 1024d)
                {
                    buffer.Clear().Append((size / 1024d).ToString("F2", new CultureInfo("en-US"))).Append(" ").Append(StoreResources.GetText("TV_SID_APPS_KILOBYTE"));
                }
                else
                {
                    buffer.Clear().Append(size.ToString("F2", new CultureInfo("en-US"))).Append("bytes");
                }
            }

            AppsLogger.I("result: " + buffer);

            return buffer.ToString();
        }

        /// <summary>
        /// Turns resource text containing HTML breaks and tabs into plain display text. The order
        /// of the replacements matters. A self-closing break tag followed by whitespace becomes a
        /// newline first; leading whitespace after each newline is then removed. A bullet followed
        /// by a tab becomes "• ", the remaining tabs become newlines, and any leftover "&lt;br&gt;"
        /// or "&lt;br /&gt;" becomes a space. If a step throws, including on null text, the
        /// exception is logged and the text converted up to that step is returned.
        /// </summary>
        public static string ConvertHtmlText(string text)
        {
            AppsLogger.I("resource text:" + text);
            string retText = text;

            try
            {
                if (retText.Length > 0)
                {
                    // This pattern needs whitespace after "br" and at least one whitespace
                    // character after "/>". A "<br />" with nothing after it is therefore left for
                    // the later rule, which turns it into a space.
                    retText = Regex.Replace(retText, "<br\\s+.*?/>\\s+", "\n");
                    retText = Regex.Replace(retText, "\\n\\s+", "\n", RegexOptions.IgnoreCase);
                    retText = Regex.Replace(retText, "\\u2022\\t", "• ");
                    retText = Regex.Replace(retText, "\\t", "\n");
                    retText = Regex.Replace(retText, "<br>", " ");
                    retText = Regex.Replace(retText, "<br />", " ");
                    retText = retText.Trim();
                    AppsLogger.I("after replace, retText:" + retText);
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("exception = " + e.Message);
            }

            return retText;
        }

        /// <summary>
        /// Reads an integer size with a unit, such as "512 MB" or "2gb", and returns it in the
        /// requested unit, truncated by integer division. For example, "2GB" with unit "MB" gives
        /// 2147483648 / 1048576 = 2048. A unit other than MB, KB or GB means bytes, and so does an
        /// unrecognised letter suffix in strSize.
        /// </summary>
        public static long GetSize(string strSize, string unit)
        {
            AppsLogger.I("strSize: " + strSize);
            // Digits and letters are pulled out separately, so the number and the unit may be
            // written with or without a space between them.
            string nMemory = Regex.Replace(strSize, "[^0-9]", "");
            string strUnit = Regex.Replace(strSize, "[^a-zA-Z]", "").ToUpperInvariant();
            AppsLogger.I("nMemory: " + nMemory + ",strUnit:" + strUnit);
            long oUnit = 1;
            if (unit == "MB")
            {
                oUnit = 1048576L;
            }
            else if (unit == "KB")
            {
                oUnit = 1024L;
            }
            else if (unit == "GB")
            {
                oUnit = 1073741824L;
            }

            long Memory = long.Parse(nMemory, CultureInfo.InvariantCulture);
            switch (strUnit)
            {
                case "MB":
                    {
                        Memory *= 1048576L;
                        break;
                    }

                case "KB":
                    {
                        Memory *= 1024L;
                        break;
                    }

                case "GB":
                    {
                        Memory *= 1073741824L;
                        break;
                    }

                default:
                    {
                        break;
                    }
            }

            return Memory / oUnit;
        }

        /// <summary>
        /// Parses date with Convert.ToDateTime and writes day, month and year without leading
        /// zeros. The Korean country code always gets year/month/day. Otherwise DTV type 0 gives
        /// month/day/year, type 1 gives day/month/year, and any other type gives year/month/day.
        /// </summary>
        public static string CovertFormatDate(string date)
        {
            string formatDate = "";
            DateTime modifyData = Convert.ToDateTime(date);
            AppsLogger.Log("modifyData = " + modifyData.ToString());
            int year = modifyData.Year;
            int month = modifyData.Month;
            int day = modifyData.Day;
            int dtvType = System.Config.system_info.GetInt(System.Config.SystemInfoKeye.DTV_TYPE);
            AppsLogger.Log("dtvType = " + dtvType.ToString());
            if (DeviceInfo.Instance.Countrycode == "KR")
            {
                formatDate = year.ToString() + "/" + month.ToString() + "/" + day.ToString();
            }
            else if (dtvType == 0)
            {
                formatDate = month.ToString() + "/" + day.ToString() + "/" + year.ToString();
            }
            else if (dtvType == 1)
            {
                formatDate = day.ToString() + "/" + month.ToString() + "/" + year.ToString();
            }
            else
            {
                formatDate = year.ToString() + "/" + month.ToString() + "/" + day.ToString();
            }

            AppsLogger.Log("formatDate = " + formatDate);

            return formatDate;
        }

        /// <summary>
        /// Rounds the gradeAvg string up to the next half step and then truncates it to an int.
        /// Traces: 3.2 becomes 3.5 and returns 3; 3.7 becomes 4 and returns 4; 3.5 is unchanged and
        /// returns 3. A null model returns 0. A null or unparsable gradeAvg also returns 0, because
        /// nRating keeps its initial value.
        /// </summary>
        public static int GetGradeAvg(DetailModel model)
        {
            AppsLogger.I("GetGradeAvg, model: " + model);
            if (model == null)
            {
                return 0;
            }

            double nRating = 0;
            AppsLogger.Log("GetGradeAvg, model.gradeAvg: " + model.gradeAvg);

            if (model.gradeAvg != null)
            {
                try
                {
                    nRating = double.Parse(model.gradeAvg, CultureInfo.InvariantCulture);
                }
                catch (Exception e)
                {
                    AppsLogger.Log("parse exception: " + e.ToString());
                }

                AppsLogger.Log("GetGradeAvg, nRating: " + nRating.ToString());
                if (nRating > 0)
                {
                    double lowInt = Math.Floor(nRating);
                    double highInt = Math.Ceiling(nRating);
                    AppsLogger.I("lowInt = " + lowInt.ToString() + ",highInt =" + highInt.ToString());
                    // The second test runs after the first may have set nRating to lowInt + 0.5,
                    // which equals highInt - 0.5. Its strict comparison keeps that value from
                    // being pushed on to highInt.
                    if (lowInt < nRating && nRating < lowInt + 0.5)
                    {
                        nRating = lowInt + 0.5;
                    }

                    if (highInt - 0.5 < nRating && nRating < highInt)
                    {
                        nRating = highInt;
                    }
                }
            }

            return (int)nRating;
        }

        /// <summary>
        /// Builds five star glyphs as color markup: a filled style for the first ratingNum stars
        /// and a dimmed style for the rest. When the layout is reversed, the two styles swap and
        /// the count becomes 5 - ratingNum. This still shows ratingNum filled stars, placed at the
        /// end of the row instead of the start.
        /// </summary>
        public static string UpdateStarText(int ratingNum)
        {
            AppsLogger.Log("");
            string rateOn = "";
            string rateHalf = "";
            string starText = "";
            int starNumReversed = ratingNum;
            if (DeviceInfo.Instance.IsReversed)
            {
                rateOn = " < color value = '0x6629C5FF' >\uF072</ color >";
                rateHalf = " <color value='0xFF29C5FF'>\uF072</color>";
                starNumReversed = 5 - ratingNum;
            }
            else
            {
                rateOn = " <color value='0xFF29C5FF'>\uF072</color>";
                rateHalf = " < color value = '0x6629C5FF' >\uF072</ color >";
            }

            for (int idx = 1; idx <= 5; idx++)
            {
                if (idx <= starNumReversed)
                {
                    starText += rateOn;
                }
                else
                {
                    starText += rateHalf;
                }
            }

            AppsLogger.Log("starText : " + starText);
            return starText;
        }

        /// <summary>
        /// Returns width divided by height as a float: 1920 and 1080 give about 1.78. Multiplying
        /// by 1.0f first keeps the division from being integer division.
        /// </summary>
        public static float GetScreenRatio(int screenWidth, int screenHight)
        {
            AppsLogger.Log("W ~~~ : " + screenWidth.ToString() + " & H ~~~ : " + screenHight.ToString());
            return screenWidth * 1.0f / screenHight;
        }

        /// <summary>
        /// Limits TTS text by its UTF-8 byte count. The limit is the TTS maximum length minus
        /// DETAIL_MORE_TTS_OFFSET. Text within the limit is returned whole; longer text keeps only
        /// its first (limit - offsetByte) bytes. For example, with a limit of 100 and offsetByte 3,
        /// the first 97 bytes are decoded back into a string.
        /// </summary>
        public static string CheckWholeMsgByte(StringBuilder strBuild, int offsetByte = 0)
        {
            int maxLength = VoiceGuideMgr.Instance.GetTtsMaxLength();
            AppsLogger.Log("maxLength = " + maxLength.ToString() + ",strBuild.Length = " + strBuild.Length.ToString());

            int TextLength =  maxLength - OSDDefines.DETAIL_MORE_TTS_OFFSET;
            byte[] bSize = Encoding.UTF8.GetBytes(strBuild.ToString());

            AppsLogger.Log("bSize.length: " + bSize.Length.ToString());
            if (bSize.Length > TextLength)
            {
                AppsLogger.Log("return sub string");
                byte[] convertBytes = new byte[TextLength - offsetByte];
                Array.Copy(bSize, convertBytes, convertBytes.Length);
                return Encoding.UTF8.GetString(convertBytes);
            }
            else
            {
                return Encoding.UTF8.GetString(bSize);
            }
        }
    }
}
