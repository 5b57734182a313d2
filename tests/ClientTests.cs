using System;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Xml;
using FenveRia.ViewModels.DatabasePersistenceService;
using FenveRia.ViewModels.XML;
using HydroLinkProtocol;
using MVVMFramework;
using SensorCommunication.Contracts;
using Xunit;

namespace FenveRia.Tests
{
    /// <summary>
    /// The client's local store (FenveRiaResources.xml in the shared settings folder) and its
    /// proxies against the running services.
    /// </summary>
    public class ClientTests : IClassFixture<DatabaseServiceFixture>
    {
        class BookmarkedScreen : WorkspaceViewModel
        {
            public BookmarkedScreen(string name) : base(AccessLevel.Operator) { DisplayName = name; }
        }

        [Fact]
        public void ResourcesFileHoldsAdaptersLiveDisplaysAndBookmarks()
        {
            FenveRiaResourcesXML.CreateResourcesFile();
            Assert.True(FenveRiaResourcesXML.ResourceFileExists());
            Guid site = Guid.NewGuid();

            Assert.True(FenveRiaResourcesXML.AddAdapter(site, "10.0.0.7:10001", HydroLink.IfaceType.Ethernet, true, BaudRate.Baud19200, true, "10.0.0.1"));
            Assert.True(FenveRiaResourcesXML.AddAdapter(site, "COM3", HydroLink.IfaceType.Serial, false));
            HydroLink.IfaceType type = HydroLink.IfaceType.Unknown;
            Adapter ethernet = FenveRiaResourcesXML.GetAdapter("10.0.0.7:10001", site, ref type);
            Assert.Equal(HydroLink.IfaceType.Ethernet, type);
            Assert.Equal(10001, ethernet.Port);
            Assert.Equal((int)BaudRate.Baud19200, ethernet.BaudRate);
            Assert.True(ethernet.DHCP && ethernet.ExternalAdapter);
            Assert.Equal("10.0.0.1", ethernet.Gateway);
            Assert.Equal(new[] { "COM3" }, FenveRiaResourcesXML.GetAdapters(HydroLink.IfaceType.Serial).Cast<XmlNode>().Select(n => n["Address"].InnerText));
            Assert.True(FenveRiaResourcesXML.RemoveAdapter(HydroLink.IfaceType.Serial, "COM3"));
            Assert.Null(FenveRiaResourcesXML.GetAdapter(HydroLink.IfaceType.Serial, "COM3", site));

            Assert.Null(FenveRiaResourcesXML.GetLiveDisplays());
            Assert.True(FenveRiaResourcesXML.AddLiveDisplay("Mixer"));
            Assert.False(FenveRiaResourcesXML.AddLiveDisplay("Mixer"));
            Assert.True(FenveRiaResourcesXML.RenameLiveDisplay("Mixer", "Mixer 2"));
            Assert.Equal("Mixer 2", FenveRiaResourcesXML.GetLiveDisplays().Cast<XmlNode>().Single().Attributes["DisplayName"].Value);
            Assert.Empty(FenveRiaResourcesXML.GetLiveSensorDisplay("Mixer 2"));

            Assert.Empty(FenveRiaResourcesXML.GetAllBookmarks());
            Assert.True(FenveRiaResourcesXML.AddBookmark(new BookmarkedScreen("Morning check")));
            Assert.False(FenveRiaResourcesXML.AddBookmark(new BookmarkedScreen("Morning check")));
            BookmarkXML bookmark = Assert.Single(FenveRiaResourcesXML.GetAllBookmarks());
            Assert.Equal("Morning check", bookmark.Name);
            Assert.Empty(bookmark.SensorParameters);
        }

        [Fact]
        public void DataPersistenceClientListsTheCompaniesOfTheDatabaseService()
        {
            DataPersistenceClient client = new DataPersistenceClient(new BasicHttpBinding(), new EndpointAddress("http://localhost:8770/FenveRia/Services"));
            Assert.Contains(client.GetAllCompanies(), c => c.CompanyName == "Local Machine");
            client.Close();
        }
    }
}
