/*
 * Exercises CouchbaseDataService over a real Couchbase Lite database, encrypted with a fixed key,
 * in a fresh temporary directory that Dispose deletes. Open builds a new service on the same name
 * and configuration, so calling it again after CloseDatabaseAsync reads the stored data as after
 * an app restart. Documents are addressed by collection name plus ID. Results come back as
 * responses carrying a status, a value and a message.
 */
using Brirevia.Essentials.CouchbaseLite.Rigging;
using Brirevia.Essentials.Enumerations;
using Brirevia.Essentials.Rigging;
using Couchbase.Lite;

namespace Brirevia.Store.Tests;

/// <summary>
/// A minimal document type whose one string tells stored documents apart.
/// </summary>
public class Note
{
    public string Text { get; set; }
}

public class CouchbaseDataServiceTests : IDisposable
{
    /// <summary>
    /// xUnit creates a new class instance for each test, so each test gets its own directory. Tests
    /// also change EncryptionKey on this shared configuration object.
    /// </summary>
    private readonly DatabaseConfiguration configuration = new DatabaseConfiguration
    {
        Directory = Path.Combine(Path.GetTempPath(), "store-tests-" + Guid.NewGuid()),
        EncryptionKey = new EncryptionKey("first-key"),
    };

    public void Dispose() => Directory.Delete(configuration.Directory, true);

    /// <summary>
    /// Each call opens a new Database handle on the same files and configuration.
    /// </summary>
    private CouchbaseDataService Open() => new CouchbaseDataService(new Database("evvAppDb", configuration), new Serializer());

    [Fact]
    public async Task TheSameIdInTwoCollectionsKeepsTwoDocumentsAcrossARestart()
    {
        var store = Open();
        // The same ID, A1, in two collections must remain two separate documents, both before and
        // after reopening.
        await store.UpsertAsync("EvvVisits", new Note { Text = "visit" }, "A1");
        await store.UpsertAsync("MobileAppointments", new Note { Text = "appointment" }, "A1");
        await store.CloseDatabaseAsync();

        var reopened = Open();
        Assert.Equal("visit", (await reopened.GetAsync<Note>("EvvVisits", "A1")).Value.Text);
        Assert.Equal("appointment", (await reopened.GetAsync<Note>("MobileAppointments", "A1")).Value.Text);
        var counts = (await reopened.GetCollectionCountsAsync()).Value;
        Assert.Equal(new Dictionary<string, int> { ["EvvVisits"] = 1, ["MobileAppointments"] = 1 }, counts);
    }

    [Fact]
    public async Task AnEmptyCollectionGivesAnEmptyListAndAMissingDocumentNull()
    {
        var store = Open();
        await store.UpsertAsync("Messages.Queued", new Note(), "M1");

        // Messages is a different collection from Messages.Queued, so it is empty; the dotted name
        // does not pull in the queued document.
        var all = await store.GetAllAsync<Note>("Messages");
        // A null ID is treated as a miss, giving Success with a null value rather than a failure.
        var missing = await store.GetAsync<Note>("Messages.Queued", null);

        Assert.Equal(ExecutionStatus.Success, all.Status);
        Assert.Empty(all.Value);
        Assert.Equal(ExecutionStatus.Success, missing.Status);
        Assert.Null(missing.Value);
    }

    [Fact]
    public async Task AnUpsertWithoutIdGeneratesOneAndAnUpsertWithItReplaces()
    {
        var store = Open();
        // With no ID given, the service generates one, a GUID string, and returns it as the value
        // for the next upsert to reuse.
        var id = (await store.UpsertAsync("ScheduleItem", new Note { Text = "first" })).Value;
        await store.UpsertAsync("ScheduleItem", new Note { Text = "second" }, id);

        Assert.True(Guid.TryParse(id, out _));
        Assert.Equal("second", Assert.Single((await store.GetAllAsync<Note>("ScheduleItem")).Value).Text);
    }

    [Fact]
    public async Task AClosedDatabaseOpensAgainOnItsNextUse()
    {
        var store = Open();
        Assert.Equal(ExecutionStatus.Success, (await store.CloseDatabaseAsync()).Status);

        // The store was closed above, so this upsert has to reopen the database by itself.
        await store.UpsertAsync("PersistedSettings", new Note { Text = "saved on sleep" }, "PersSett");

        Assert.Equal("saved on sleep", (await store.GetAsync<Note>("PersistedSettings", "PersSett")).Value.Text);
    }

    [Fact]
    public async Task DeletesRemoveOneDocumentOneCollectionOrEverything()
    {
        var store = Open();
        await store.UpsertAsync("ClientTasks", new Note(), "C1");
        await store.UpsertAsync("ClientTasks", new Note(), "C2");
        await store.UpsertAsync("ClientImages", new Note(), "C1");
        await store.UpsertAsync("ClientSummaries", new Note(), "C1");

        // DeleteAsync returns the deleted ID, DeleteAllAsync the number removed (2 here), and
        // DeleteAllDocumentsAsync the number left across all collections (the 1 ClientImages
        // document).
        Assert.Equal("C1", (await store.DeleteAsync("ClientSummaries", "C1")).Value);
        Assert.Equal(2, (await store.DeleteAllAsync("ClientTasks")).Value);
        // Emptied collections drop out of the counts rather than showing 0.
        Assert.Equal(new Dictionary<string, int> { ["ClientImages"] = 1 }, (await store.GetCollectionCountsAsync()).Value);
        Assert.Equal(1, (await store.DeleteAllDocumentsAsync()).Value);
        Assert.Empty((await store.GetCollectionCountsAsync()).Value);
    }

    [Fact]
    public async Task ADatabaseIsRefusedWithAnotherKeyAndTheKeyIsNotStored()
    {
        var store = Open();
        await store.UpsertAsync("Configuration", new Note { Text = "config" }, "EvvConfiguration01");
        await store.CloseDatabaseAsync();

        configuration.EncryptionKey = new EncryptionKey("other-key");
        // Opening with the wrong key, or with no key at all, throws InvalidOperationException.
        Assert.Throws<InvalidOperationException>(() => new Database("evvAppDb", configuration));
        Assert.Throws<InvalidOperationException>(() => new Database("evvAppDb", new DatabaseConfiguration { Directory = configuration.Directory }));
        // The service's next use reopens with the configuration as it now stands. The wrong key
        // comes back as an Exception status with a message instead of a throw.
        var refused = await store.GetAsync<Note>("Configuration", "EvvConfiguration01");
        Assert.Equal(ExecutionStatus.Exception, refused.Status);
        Assert.NotEmpty(refused.Message);
        // No file under the database directory may contain the key text in plain form.
        Assert.DoesNotContain(Directory.GetFiles(configuration.Directory, "*", SearchOption.AllDirectories), file => File.ReadAllText(file).Contains("first-key"));

        // Restoring the original key on the same configuration lets the same service read the
        // document again.
        configuration.EncryptionKey = new EncryptionKey("first-key");
        Assert.Equal("config", (await store.GetAsync<Note>("Configuration", "EvvConfiguration01")).Value.Text);
    }
}
