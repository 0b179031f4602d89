/* The tree page's controls: typing in the search box marks the nodes that hold the text, the
   menu opens or closes every node. */
$(function () {
    $('#input-search').on('input', function () {
        $('#tree').treeview(this.value ? 'search' : 'clearSearch', this.value);
    });
    $('#btn-expand-nodes').on('click', function (event) {
        event.preventDefault();
        $('#tree').treeview('expandAll');
    });
    $('#btn-collapse-nodes').on('click', function (event) {
        event.preventDefault();
        $('#tree').treeview('collapseAll');
    });
});
