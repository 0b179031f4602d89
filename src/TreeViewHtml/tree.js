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

    /* bootstrap-treeview takes its icons as class names and its links without a frame; the data
       names images and the frame each node's page opens in. Each time the tree is drawn, its
       icons show the images they name and its links open in their node's frame. */
    function showImagesAndTargets() {
        $('#tree li.list-group-item').each(function () {
            $(this).children('a').attr('target', $('#tree').treeview('getNode', $(this).attr('data-nodeid')).target);
        });
        $('#tree span.icon').each(function () {
            var image = $.grep(this.className.split(' '), function (name) { return name.indexOf('/') >= 0; })[0];
            if (image)
                $(this).css('background-image', 'url(' + image + ')');
        });
    }
    showImagesAndTargets();
    new MutationObserver(showImagesAndTargets).observe($('#tree')[0], { childList: true, subtree: true });
});
