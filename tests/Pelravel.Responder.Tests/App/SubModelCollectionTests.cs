/*
 * Drives BaseSubModelCollection through a small subclass with string keys and disposable models,
 * in three rounds of merging, each with its own UpdateContext. The tests expect the collection's
 * change event to wait for the context: it fires only when RunPostUpdateActions is called, and a
 * merge reports added and removed keys, not updated text. Models dropped by a merge are expected
 * to be disposed.
 */
using Pelravel.Responder.App.Services.Internal.Shared.Models.SubModelCollection;
using Pelravel.Responder.App.Services.Shared.Models.SubModelCollection;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Xunit;

namespace Pelravel.Responder.Tests.App;

/// <summary>
/// The merge of server records into a model's keyed sub-models, which the CAD and BOLO models rest on.
/// </summary>
public class SubModelCollectionTests
{
    /// <summary>
    /// Passed as both root arguments of the base class; all it supplies is a Lock.
    /// </summary>
    private sealed class Root : IRootModel
    {
        public Lock Lock { get; } = new();
    }

    private sealed record Item(string Key, string Text);

    private sealed class Model(string text) : IDisposable
    {
        public string Text { get; set; } = text;
        public bool Disposed { get; private set; }
        public void Dispose() => Disposed = true;
    }

    /// <summary>
    /// Merge picks the deleting update, which drops keys missing from the records, or the
    /// non-deleting one, which keeps them. Both update a known key's text in place and create a
    /// model for a new key.
    /// </summary>
    private sealed class Items(Root root) : BaseSubModelCollection<Root, Root, string, Model, Model, UpdateContext>(root, root)
    {
        public void Merge(IEnumerable<Item> items, bool delete, UpdateContext context)
        {
            if (delete)
            {
                UpdateFromDtos(items, i => i.Key, (m, i, _) => m.Text = i.Text, (i, _) => new Model(i.Text), context);
            }
            else
            {
                UpdateFromDtosWithoutDelete(items, i => i.Key, (m, i, _) => m.Text = i.Text, (i, _) => new Model(i.Text), context);
            }
        }
    }

    [Fact]
    public void A_merge_adds_new_keys_updates_known_ones_drops_and_disposes_the_rest_and_reports_once_after_the_update()
    {
        var root = new Root();
        var items = new Items(root);
        var changes = new List<ISubModelsChangedArgs<string, Model>>();
        items.CollectionChanged += (_, args) => changes.Add(args);
        var first = new UpdateContext();
        items.Merge([new Item("a", "A"), new Item("b", "B")], true, first);
        first.RunPostUpdateActions();
        // b is kept so the test can later see that the model dropped for key b was disposed.
        var b = items.Values.Single(m => m.Text == "B");

        var second = new UpdateContext();
        items.Merge([new Item("a", "A2"), new Item("c", "C")], true, second);
        // The second merge has run, but its post-update actions have not, so only the first
        // merge's event has arrived.
        Assert.Single(changes);
        second.RunPostUpdateActions();

        Assert.Equal(["A2", "C"], items.Values.Select(m => m.Text).Order());
        Assert.True(b.Disposed);
        // changes[1] is the second merge: key c was added and key b removed. a only changed its
        // text, so it is in neither list.
        Assert.Equal(["c"], changes[1].AddedKeys);
        Assert.Equal(["b"], changes[1].RemovedKeys);

        var third = new UpdateContext();
        // Without delete, c stays even though it is missing from the records. Remove then drops a
        // in the same context; changes[2] is the add of d and changes[3] the removal of a.
        items.Merge([new Item("d", "D")], false, third);
        items.Remove("a", third);
        third.RunPostUpdateActions();
        Assert.Equal(["C", "D"], items.Values.Select(m => m.Text).Order());
        Assert.Equal(["a"], changes[3].RemovedKeys);
    }
}
