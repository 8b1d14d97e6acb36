/*
 * Creates, updates, reads and deletes Video rows through one database context made in the
 * constructor and shared by all methods. Create and Update save an uploaded thumbnail into a
 * folder named by the video id. For a nonzero platform id, they also take the title, description,
 * thumbnail and video link from an XML feed read by GetRelease. The single-argument overloads
 * throw, so callers use the overloads that take files.
 */
using LANRENEX.Helpers;
using LANRENEX.Models;
using LANRENEX.Models.Database;
using LANRENEX.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Hosting;
using System.Xml;
using System.Xml.Linq;

namespace LANRENEX.Services
{
    public class VideoService : IReadService<Video>, IWriteService<VideoViewModel, Video>
    {
        private ApplicationDbContext _context { get; set; }

        public VideoService()
        {
            _context = ApplicationDbContext.Create();
        }

        public Video Create(VideoViewModel model, HttpPostedFileBase image, HttpPostedFileBase thumbnail)
        {
            var newItem = new Video()
            {
                DisplayOrder = model.DisplayOrder,
                IsActive = model.IsActive,
                PlatformId = model.PlatformId.ToString(),
                LessonId = model.LessonId,
                ExternalUrl = model.ExternalUrl,
                Title = model.Title,
                FrenchTitle = model.FrenchTitle,
                ExternalFrenchUrl = model.ExternalFrenchUrl
            };

            // Path.GetFileName strips any directory part a browser sends, so "C:\pics\a.jpg" is
            // stored as "a.jpg".
            if (thumbnail != null)
            {
                newItem.Thumbnail = Path.GetFileName(thumbnail.FileName);
            }

            // Feed values replace the form title and the thumbnail name set above, while the
            // uploaded file is still saved below; a failed feed read replaces them with empty
            // strings.
            if (model.PlatformId != 0)
            {
                var release = GetRelease(model.PlatformId);

                newItem.Title = release.Title;
                newItem.Content = release.Description;
                newItem.VideoLink = release.Id;
                newItem.Thumbnail = release.Thumbnail;
                newItem.Image = release.Thumbnail;
            }

            // Saving before building the folder path means output.Id holds the stored key, which
            // names the folder.
            var output = _context.Videos.Add(newItem);
            _context.SaveChanges();

            // With an asset path of "~/assets/" and id 7, the trimmed format gives
            // "~/assets/videos/7/", which MapPath maps to a physical folder; CreateDirectory does
            // nothing if it already exists.
            var root = HostingEnvironment.MapPath(string.Format("{0}/videos/{1}/", AssetHelper.AssetPath.TrimEnd('/'), output.Id));
            Directory.CreateDirectory(root);

            if (thumbnail != null)
            {
                thumbnail.SaveAs(Path.Combine(root, Path.GetFileName(thumbnail.FileName)));
            }

            return output;
        }

        /// <summary>
        /// Any exception gives false, including an unknown id, where Find gives null and Remove
        /// rejects it; the row is deleted before the asset calls, so a failure there also returns
        /// false.
        /// </summary>
        public bool Delete(int id)
        {
            try
            {
                var item = _context.Videos.Find(id);
                _context.Videos.Remove(item);
                _context.SaveChanges();

                AssetHelper.Process(item);
                AssetHelper.DeleteAssets(item);

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns null when no row has the id; withIncludes does not change the result.
        /// </summary>
        public Video Get(int id, bool withIncludes = false)
        {
            return _context.Videos.Find(id);
        }

        public IList<Video> GetAll()
        {
            return _context.Videos.ToList();
        }

        /// <summary>
        /// The form title is applied first. The feed title then replaces it only when the platform
        /// id has changed to a nonzero id.
        /// </summary>
        public Video Update(VideoViewModel model, HttpPostedFileBase image, HttpPostedFileBase thumbnail)
        {
            // model.Id must exist, because for an unknown id Find returns null and the next line
            // throws.
            var item = _context.Videos.Find(model.Id);

            item.Title = model.Title;
            item.FrenchTitle = model.FrenchTitle;
            item.ExternalFrenchUrl = model.ExternalFrenchUrl;

            var root = HostingEnvironment.MapPath(string.Format("{0}/videos/{1}/", AssetHelper.AssetPath.TrimEnd('/'), item.Id));
            Directory.CreateDirectory(root);

            if (thumbnail != null)
            {
                thumbnail.SaveAs(Path.Combine(root, Path.GetFileName(thumbnail.FileName)));
                item.Thumbnail = Path.GetFileName(thumbnail.FileName);
            }

            // The stored string is compared with the formatted long, so stored "123" and model 123
            // match, the feed is not read again and the form title stays; model 456 triggers a
            // refresh.
            if (item.PlatformId != model.PlatformId.ToString() && model.PlatformId != 0)
            {
                var release = GetRelease(model.PlatformId);
                item.Title = release.Title;
                item.Content = release.Description;
                item.Thumbnail = release.Thumbnail;
                item.Image = release.Thumbnail;
                item.PlatformId = model.PlatformId.ToString();
                item.VideoLink = release.Id;
            }
            else if (model.PlatformId == 0)
            {
                // A platform id of 0 has no feed item, so the form title stays, as on create.
                item.PlatformId = "0";
            }

            item.DisplayOrder = model.DisplayOrder;
            item.IsActive = model.IsActive;
            item.LessonId = model.LessonId;
            item.ExternalUrl = model.ExternalUrl;

            _context.Entry(item).State = System.Data.Entity.EntityState.Modified;
            _context.SaveChanges();
            return item;
        }

        /// <summary>
        /// Builds a feed URL, reads the XML and takes the first item under the channel element; any
        /// failure leaves the unread fields as empty strings instead of throwing.
        /// </summary>
        private Release GetRelease(long id)
        {
            var feed = ConfigurationManager.AppSettings["VideoFeed"];
            var baseUrl = "http://feed.theplatform.com/f/ACCOUNT_PID/" + feed;
            var thumb = "";
            var videoId = "";
            var title = "";
            var description = "";

            if (string.IsNullOrWhiteSpace(feed))
            {
                baseUrl = "http://feed.theplatform.com/f/ACCOUNT_PID/FEED_PID/";
            }

            // For id 123, "?q=id:123" is appended to the feed URL; id 0 adds no query.
            if (id != 0)
            {
                baseUrl = baseUrl + "?q=id:" + id.ToString();
            }

            try
            {
                // Ignoring DTDs lets a response with a document type declaration load, since the
                // default setting rejects DTDs.
                var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore };
                XDocument doc;
                using (var reader = XmlReader.Create(baseUrl, settings))
                {
                    doc = XDocument.Load(reader);
                }
                // Names are matched by LocalName, so namespace prefixes do not matter; First
                // throws when no channel exists, and the catch below absorbs it.
                var items = doc.Root.Descendants()
                  .First(i => i.Name.LocalName == "channel")
                  .Elements()
                  .Where(i => i.Name.LocalName == "item");
                if (items.Count() > 0)
                {
                    var theItem = items.FirstOrDefault();

                    // Reading Value on a missing element throws, but fields assigned before that
                    // keep their values, so a missing title still returns the thumbnail.
                    thumb = theItem.Elements().FirstOrDefault(i => i.Name.LocalName == "defaultThumbnailUrl").Value;
                    title = theItem.Elements().FirstOrDefault(i => i.Name.LocalName == "title").Value;
                    description = theItem.Elements().FirstOrDefault(i => i.Name.LocalName == "description").Value;

                    var group = theItem.Elements().FirstOrDefault(i => i.Name.LocalName == "group");

                    var url = "";

                    if (group != null)
                    {
                        url = group.Elements().First().Attributes().First(i => i.Name == "url").Value;
                    }
                    else
                    {
                        var content = theItem.Elements().First(i => i.Name.LocalName == "content");
                        url = content.Attributes().First(i => i.Name == "url").Value;
                    }

                    if (!string.IsNullOrEmpty(url))
                    {
                        // The capture takes the segment between "ACCOUNT_PID/" and "?mbr=true", so
                        // ".../ACCOUNT_PID/abc_12?mbr=true" yields "abc_12"; without a match the
                        // video id stays empty.
                        var match = Regex.Match(url, "ACCOUNT_PID/([a-zA-Z0-9_]+)\\?mbr=true");

                        if (match.Success)
                        {
                            videoId = match.Groups[1].Value;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            return new Release() { Id = videoId, Thumbnail = thumb, Title = title, Description = description };
        }

        #region NOT Implemented

        public Video Create(VideoViewModel model)
        {
            throw new NotSupportedException();
        }

        public Video Update(VideoViewModel model)
        {
            throw new NotSupportedException();
        }

        #endregion
    }

    public class Release
    {
        public string Id { get; set; }
        public string Thumbnail { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
    }
}
