/* The pages' behaviour: a click on a section's title folds or unfolds the section, the actions
   menu folds or unfolds them all, and the copy buttons copy the script below them. */
$(function () {
    $('.section-title').on('click', function () {
        this.parentNode.classList.toggle('collapsed');
    });
    $('#CollapseAll').on('click', function (event) {
        event.preventDefault();
        $('.section').addClass('collapsed');
    });
    $('#ExpandAll').on('click', function (event) {
        event.preventDefault();
        $('.section').removeClass('collapsed');
    });
    new Clipboard('.btn-clipboard');
});
