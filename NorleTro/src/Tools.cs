/*
 * Static helpers that find the first XDocument element with a given local name and then read or
 * remove it, check the shape of an email address, and list upcoming Spanish month names.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace NorleTro
{

    public class Tools
    {


        /// <summary>
        /// Walks nodes in document order and ignores namespaces; Value joins all descendant text,
        /// and null means no element matched.
        /// </summary>
        public static string GetParameterValue(XDocument doc, string elementName)
        {
            foreach (var node in doc.DescendantNodes())
            {
                if (node is XElement element && element.Name.LocalName.Equals(elementName))
                {
                    return element.Value;
                }
            }

            return null;
        }

        public static XElement GetElement(XDocument doc, string elementName)
        {
            foreach (var node in doc.DescendantNodes())
            {
                if (node is XElement element && element.Name.LocalName.Equals(elementName))
                {
                    return element;
                }
            }

            return null;

        }

        /// <summary>
        /// Removes only the first match and returns at once, which stops the lazy node walk right
        /// after the tree changes; the same document instance is returned.
        /// </summary>
        public static XDocument DeleteElement(XDocument doc, string elementName)
        {
            foreach (var node in doc.DescendantNodes())
            {
                if (node is XElement element && element.Name.LocalName.Equals(elementName))
                {
                    element.Remove();
                    return doc;
                }
            }
            return doc;
        }

        public static bool ValidateEmail(string email)
        {
            Regex regex = new Regex(@"^([\w\.\-]+)@([\w\-]+)((\.(\w){2,3})+)$");
            return regex.Match(email).Success;
        }

        /// <summary>
        /// Returns three es-ES month names starting with the current month; AddMonths rolls over
        /// the year, so November yields noviembre, diciembre, enero.
        /// </summary>
        public static List<string> GetMonthNames()
        {

            List<string> months = new List<string>();
            System.Globalization.DateTimeFormatInfo currentCulture
                = new System.Globalization.CultureInfo("es-ES").DateTimeFormat;

            DateTime now = DateTime.Now;
            DateTime now_plus_one = now.AddMonths(1);
            DateTime now_plus_two = now.AddMonths(2);

            months.Add(currentCulture.GetMonthName(now.Month));
            months.Add(currentCulture.GetMonthName(now_plus_one.Month));
            months.Add(currentCulture.GetMonthName(now_plus_two.Month));
            return months;
        }
    }

}
