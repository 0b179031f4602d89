/*
 * Renders a type-signature description, stored as XML in Text, into an HTML block: a "Copy" button
 * followed by a code panel whose coloured markup comes from the deserialized CodeSignatures. Build
 * writes the two wrapper divs and calls BuildSignature, which emits using lines, then one block
 * per type, or the error messages instead. WriteMethod and WriteProperty split member strings at
 * their first space and delimiters, and both hand type names to WriteNamesWithTypeColor. Every
 * coloured piece goes through WriteWithColor as an HTML-encoded font element.
 */
using Devart.SytaTor.Documenter;
using Devart.SytaTor.Documenter.Html;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Web;
using System.Web.UI;

namespace CodeHighlighting
{
    class CodeSignatureRenderer : IElementBuilder
    {
        private string text;
        /// <summary>
        /// Split separator arrays are kept in fields so they are reused across every call.
        /// </summary>
        private char[] dotChars = new char[] { '.' };
        private char[] paramChars = new char[] { ',' };
        private Color keywordColor = Color.Blue;
        /// <summary>
        /// ColorTranslator.ToHtml turns this into "#2B91AF", since it is not a named colour.
        /// </summary>
        private Color typeColor = Color.FromArgb(0x2B, 0x91, 0xAF);

        public string Text { get { return text; } set { text = value; } }

        public void Build(TextWriter writer)
        {
            using (HtmlTextWriter hWriter = HtmlWriterHelper.ToHtmlWriter(writer))
            {
                HtmlWriterHelper.WriteOpenTagWithClass(hWriter, "div", "zero-clipboard");
                hWriter.Indent++;
                hWriter.WriteBeginTag("span");

                hWriter.WriteAttribute("class", "btn-clipboard btn-default panel-default");
                hWriter.WriteAttribute("data-clipboard-action", "copy");
                // The ".codescript" selector matches the class of the second div written below,
                // which ties the button to the rendered signature.
                hWriter.WriteAttribute("data-clipboard-target", ".codescript");

                hWriter.WriteAttribute("data-toggle", "tooltip");
                hWriter.WriteAttribute("title", "Copy to clipboard");
                hWriter.Write('>');
                hWriter.Write("Copy");
                hWriter.WriteEndTag("span");
                hWriter.Indent--;
                hWriter.WriteEndTag("div");

                HtmlWriterHelper.WriteOpenTagWithClass(hWriter, "div", "codescript panel-default");
                hWriter.Indent++;
                BuildSignature(hWriter);
                hWriter.Indent--;
                hWriter.WriteEndTag("div");
            }
        }

        private void BuildSignature(HtmlTextWriter hWriter)
        {
            // Text must hold XML that XmlSerializer can read; malformed text throws from
            // FromString and nothing is written inside the code panel.
            CodeSignatures codeSignatures = CodeSignatures.FromString(Text);
            // A null ExceptionMessages list counts as no errors, because the CodeSignatures
            // constructor never creates it.
            if (codeSignatures.ExceptionMessages == null || codeSignatures.ExceptionMessages.Count == 0)
            {
                foreach (var r in codeSignatures.ReferenceAssemblies)
                {
                    WriteWithColor(hWriter, "using ", Color.Blue);
                    WriteNamesWithTypeColor(hWriter, r);
                    hWriter.Write(";<br>");
                }

                foreach (var ts in codeSignatures.TypeSignatureList)
                {
                    hWriter.Write("<br>");
                    WriteWithColor(hWriter, ts.TypeName, keywordColor);
                    hWriter.Write(" ");
                    WriteNamesWithTypeColor(hWriter, ts.Name);
                    bool firstInherit = true;

                    List<string> inherits = new List<string>();
                    inherits.AddRange(ts.InheritInterfaces);
                    inherits.AddRange(ts.InheritObjects);

                    foreach (var g in inherits)
                    {
                        if (firstInherit)
                        {
                            firstInherit = false;
                            hWriter.Write(" : ");
                        }
                        else
                        {
                            // Continuation lines are padded to sit under the " : " of the first
                            // line; for TypeName "class" (length 5) this writes 3 spaces plus the
                            // one below, then ", ".
                            for (int i = 0; i < ts.TypeName.Length - 2; i++)
                            {
                                hWriter.Write("&nbsp;");
                            }

                            hWriter.Write("&nbsp;, ");
                        }

                        WriteNamesWithTypeColor(hWriter, g);
                        hWriter.Write("<br>");
                    }

                    hWriter.Write(" {<br>");

                    foreach (var m in ts.Methods)
                    {
                        WriteMethod(hWriter, m);
                    }

                    // A blank line separates methods from properties only when both lists are
                    // non-empty.
                    if (ts.Methods.Count > 0 && ts.Properties.Count > 0)
                    {
                        hWriter.Write("<br>");
                    }

                    foreach (var p in ts.Properties)
                    {
                        WriteProperty(hWriter, p);
                    }

                    hWriter.Write("}<br>");
                }
            }
            else
            {
                // This branch runs only when the list has at least one entry, so index 0 exists.
                List<string> exceptionMessages = codeSignatures.ExceptionMessages;
                WriteWithColor(hWriter, exceptionMessages[0], Color.Red);
                for (int i = 1; i < exceptionMessages.Count; ++i)
                {
                    hWriter.Write("<br>");
                    WriteWithColor(hWriter, exceptionMessages[i], Color.Red);
                }
            }
        }

        private void WriteMethod(HtmlTextWriter hWriter, string methodItem)
        {
            hWriter.Write("&nbsp;&nbsp;");
            // The member string must contain a space, a '(' after it and a ')'; if any is missing,
            // IndexOf gives -1 and Substring throws.
            int paramStartIndex = methodItem.IndexOf(' ');
            string prefix = methodItem.Substring(0, paramStartIndex);
            WriteNamesWithTypeColor(hWriter, prefix);
            int begin = methodItem.IndexOf('(', paramStartIndex);
            int end = methodItem.LastIndexOf(')');
            hWriter.Write(HttpUtility.HtmlEncode(methodItem.Substring(paramStartIndex, begin - paramStartIndex + 1)));
            bool isFirst = true;
            // For "void M(int a, string b)" the split gives "int a" and " string b", which are
            // written joined by ", ". For "void M()" it gives one empty string, which writes
            // nothing.
            foreach (string param in methodItem.Substring(begin + 1, end - begin - 1).Split(paramChars))
            {
                if (!isFirst)
                {
                    hWriter.Write(", ");
                }
                if (!String.IsNullOrEmpty(param))
                {
                    WriteNamesWithTypeColor(hWriter, param);
                }

                isFirst = false;
            }
            hWriter.Write(");<br>");
        }

        private void WriteProperty(HtmlTextWriter hWriter, string propertyItem)
        {
            hWriter.Write("&nbsp;&nbsp;");
            int paramStartIndex = propertyItem.IndexOf(' ');
            string prefix = propertyItem.Substring(0, paramStartIndex);
            WriteNamesWithTypeColor(hWriter, prefix);
            // The text between the first space and '{' (the property name) is written encoded
            // without colour.
            int begin = propertyItem.IndexOf('{', paramStartIndex);
            hWriter.Write(HttpUtility.HtmlEncode(propertyItem.Substring(paramStartIndex, begin - paramStartIndex)));
            hWriter.Write(" { ");
            string accessors = propertyItem.Substring(begin);
            // Because accessors starts with '{', any "get" or "set" inside it has an index above
            // 0.
            if (accessors.IndexOf("get") > 0)
            {
                WriteWithColor(hWriter, " get", keywordColor);
                hWriter.Write(";");
            }
            if (accessors.IndexOf("set") > 0)
            {
                WriteWithColor(hWriter, " set", keywordColor);
                hWriter.Write(";");
            }

            hWriter.Write(" }<br>");
        }

        private void WriteNamesWithTypeColor(HtmlTextWriter hWriter, string paramItem)
        {
            // Segments before the last dot are written plain. For "System.String name" this gives
            // "System." plain, "String" in the type colour and " name" in the keyword colour.
            string[] paramMember = paramItem.Trim().Split(dotChars);
            int i = 0;
            while (i < paramMember.Length - 1)
            {
                hWriter.Write(HttpUtility.HtmlEncode(paramMember[i++]));
                hWriter.Write(".");
            }
            string lastMember = paramMember[paramMember.Length - 1];
            int spaceIndex = lastMember.IndexOf(' ');
            if(spaceIndex < 0)
            {
                WriteWithColor(hWriter, lastMember, typeColor);
            }
            else
            {
                WriteWithColor(hWriter, lastMember.Substring(0, spaceIndex), typeColor);
                WriteWithColor(hWriter, lastMember.Substring(spaceIndex), keywordColor);
            }
        }

        private void WriteWithColor(HtmlTextWriter hWriter, string text, Color color)
        {
            // AddAttribute queues the colour for the next RenderBeginTag, so it must come before
            // that call.
            hWriter.AddAttribute("color", ColorTranslator.ToHtml(color));
            hWriter.RenderBeginTag("font");
            hWriter.Write(HttpUtility.HtmlEncode(text));
            hWriter.RenderEndTag(); // </font>
        }
    }
}
