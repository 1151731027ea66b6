/*
 * Reads a fetched page with HtmlAgilityPack and rebuilds one form's submission as a browser would,
 * so tests can fill fields and send them to the running site. Get fetches the page and builds the
 * field list once. Set, Add and SetFile change that list, and Submit encodes it as multipart or
 * URL-encoded content and sends it by the form's method to its action. Fields keep page order and
 * may repeat a name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using HtmlAgilityPack;
using Xunit;

namespace Enterprise.Tests.Site
{
    /// <summary>
    /// A served page and one of its forms, read as a browser reads them: the fields it would send (inputs,
    /// checked boxes and radios, selected options, textareas), its action and encoding, and its submit.
    /// </summary>
    public sealed class PageForm
    {
        /// <summary>
        /// The same client that fetched the page, so cookies set by the page travel with the
        /// submit.
        /// </summary>
        private readonly HttpClient _http;
        /// <summary>
        /// An ordered list rather than a dictionary, so repeated names and their order survive as
        /// the page has them.
        /// </summary>
        private readonly List<KeyValuePair<string, string>> _fields = new List<KeyValuePair<string, string>>();
        /// <summary>
        /// Keyed by input name; a later SetFile for the same name replaces the earlier choice.
        /// </summary>
        private readonly Dictionary<string, Tuple<string, byte[]>> _files = new Dictionary<string, Tuple<string, byte[]>>();
        private readonly HtmlNode _form;
        public readonly Uri PageUrl;
        public readonly string Html;
        public readonly HtmlDocument Doc;

        private PageForm(HttpClient http, Uri pageUrl, string html, string formXPath)
        {
            _http = http;
            PageUrl = pageUrl;
            Html = html;
            Doc = new HtmlDocument();
            Doc.LoadHtml(html);
            // With no XPath, the first form in the page is taken.
            _form = Doc.DocumentNode.SelectSingleNode(formXPath ?? "//form");
            Assert.True(_form != null, "the page " + pageUrl + " has no form " + (formXPath ?? "") + ":\n" + html);
            foreach (HtmlNode n in _form.Descendants())
            {
                string name = n.GetAttributeValue("name", null);
                // Unnamed and disabled controls are never sent.
                if (name == null || n.Attributes.Contains("disabled")) continue;
                switch (n.Name)
                {
                    case "input":
                        string type = n.GetAttributeValue("type", "text").ToLowerInvariant();
                        // Buttons are added only by Submit and files only through SetFile, so
                        // neither is read from the markup here.
                        if (type == "submit" || type == "button" || type == "image" || type == "reset" || type == "file") break;
                        if ((type == "checkbox" || type == "radio") && !n.Attributes.Contains("checked")) break;
                        // A checked box or radio with no value attribute sends "on"; a text input
                        // with none sends an empty string.
                        _fields.Add(new KeyValuePair<string, string>(name, HtmlEntity.DeEntitize(n.GetAttributeValue("value", type == "checkbox" || type == "radio" ? "on" : ""))));
                        break;
                    case "textarea":
                        _fields.Add(new KeyValuePair<string, string>(name, HtmlEntity.DeEntitize(n.InnerText)));
                        break;
                    case "select":
                        HtmlNode[] options = n.Descendants("option").ToArray();
                        // The first selected option wins, else the first option. With several
                        // selected, only the first is sent; an option without a value attribute
                        // sends its text, and a select with no options sends nothing.
                        HtmlNode chosen = options.FirstOrDefault(o => o.Attributes.Contains("selected")) ?? options.FirstOrDefault();
                        if (chosen != null)
                            _fields.Add(new KeyValuePair<string, string>(name, HtmlEntity.DeEntitize(chosen.GetAttributeValue("value", chosen.InnerText))));
                        break;
                }
            }
        }

        /// <summary>GETs the page and picks its form (the first, or the one the XPath names).</summary>
        public static PageForm Get(HttpClient http, string url, string formXPath = null)
        {
            using (HttpResponseMessage r = http.GetAsync(url).Result)
            {
                string html = r.Content.ReadAsStringAsync().Result;
                // The client does not follow redirects, so a redirect answer fails this assert
                // too.
                Assert.True(r.IsSuccessStatusCode, url + " answered " + (int)r.StatusCode + ":\n" + html);
                // a browser reads the page, and encodes its forms, in the charset the answer names
                Assert.Equal("utf-8", r.Content.Headers.ContentType.CharSet);
                // A relative url resolves against the client's base address.
                return new PageForm(http, new Uri(http.BaseAddress, url), html, formXPath);
            }
        }

        public IList<KeyValuePair<string, string>> Fields { get { return _fields; } }

        public string this[string name]
        {
            // Returns the first value sent under that name, or null when there is none.
            get { return _fields.Where(f => f.Key == name).Select(f => f.Value).FirstOrDefault(); }
        }

        /// <summary>Types a value into a field the form holds.</summary>
        public PageForm Set(string name, string value)
        {
            // Only the first field of that name is replaced; any later ones keep their values.
            int i = _fields.FindIndex(f => f.Key == name);
            if (i < 0)
            {
                // A name the markup has but the field list lacks, such as an unchecked box, is
                // appended. A name absent from the markup fails the test.
                Assert.True(_form.Descendants().Any(n => n.GetAttributeValue("name", null) == name), "the form has no field " + name);
                _fields.Add(new KeyValuePair<string, string>(name, value));
            }
            else
                _fields[i] = new KeyValuePair<string, string>(name, value);
            return this;
        }

        /// <summary>Fills a field that the page's script adds to the form (e.g. a new table row).</summary>
        public PageForm Add(string name, string value)
        {
            // Appends with no check, even when the name already exists, because rows made by
            // script have no markup here.
            _fields.Add(new KeyValuePair<string, string>(name, value));
            return this;
        }

        /// <summary>Chooses a file for a file input of the form.</summary>
        public PageForm SetFile(string name, string fileName, byte[] content)
        {
            // The type attribute is matched exactly as written in the markup.
            Assert.True(_form.Descendants("input").Any(n => n.GetAttributeValue("name", null) == name && n.GetAttributeValue("type", "") == "file"), "the form has no file input " + name);
            _files[name] = Tuple.Create(fileName, content);
            return this;
        }

        public Uri Action
        {
            // A form without an action posts back to the page's own path and query. Entities such
            // as &amp; in the action are decoded before it is resolved against the page URL.
            get { return new Uri(PageUrl, HtmlEntity.DeEntitize(_form.GetAttributeValue("action", PageUrl.PathAndQuery))); }
        }

        /// <summary>Sends the form as its submit button (named, or none) would.</summary>
        public HttpResponseMessage Submit(string button = null)
        {
            // Copied so the button's field is not kept for a later submit.
            List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>(_fields);
            if (button != null)
            {
                HtmlNode b = _form.Descendants().FirstOrDefault(n => n.GetAttributeValue("name", null) == button);
                Assert.True(b != null, "the form has no button " + button);
                // A button without a value attribute sends an empty string.
                fields.Add(new KeyValuePair<string, string>(button, HtmlEntity.DeEntitize(b.GetAttributeValue("value", ""))));
            }
            HttpContent content;
            // Files chosen through SetFile are sent only in this branch; a URL-encoded form drops
            // them.
            if (_form.GetAttributeValue("enctype", "").Equals("multipart/form-data", StringComparison.OrdinalIgnoreCase))
            {
                MultipartFormDataContent multi = new MultipartFormDataContent();
                foreach (KeyValuePair<string, string> f in fields)
                    multi.Add(new StringContent(f.Value), f.Key);
                foreach (KeyValuePair<string, Tuple<string, byte[]>> f in _files)
                    multi.Add(new ByteArrayContent(f.Value.Item2), f.Key, f.Value.Item1);
                content = multi;
            }
            else
                content = new FormUrlEncodedContent(fields);
            // The method defaults to GET when the attribute is absent.
            if (_form.GetAttributeValue("method", "get").Equals("post", StringComparison.OrdinalIgnoreCase))
                return _http.PostAsync(Action, content).Result;
            // The encoded fields replace any query the action held. For example, an action of
            // list.aspx?page=2 with one field a=1 is requested as list.aspx?a=1.
            UriBuilder get = new UriBuilder(Action) { Query = content.ReadAsStringAsync().Result };
            return _http.GetAsync(get.Uri).Result;
        }

        public string SubmitForText(string button = null)
        {
            // The response is disposed once its text has been read.
            using (HttpResponseMessage r = Submit(button))
                return r.Content.ReadAsStringAsync().Result;
        }

        /// <summary>The first match of a call in the page's scripts (and event attributes); fails when the page has none.</summary>
        public static Match Script(string html, string pattern)
        {
            // The pattern runs over the whole HTML, so markup outside scripts can match as well.
            Match m = Regex.Match(html, pattern);
            Assert.True(m.Success, "the page sends no " + pattern);
            return m;
        }
    }
}
