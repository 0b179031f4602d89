/* The part of bootstrap-treeview that the tree page uses: $(element).treeview(options) shows
   options.data, nodes of { text, icon, href, target, nodes }, as a tree whose first
   options.levels levels are open; a node's arrow opens or closes it, and its link opens its page
   in its target. $(element).treeview(method, argument) runs 'expandAll', 'collapseAll',
   'search' (marks the nodes whose text holds the argument and opens their parents) or
   'clearSearch'. */
(function ($) {
    function setExpanded(item, expanded, options) {
        item.classList.toggle('expanded', expanded);
        var arrow = item.querySelector('.expand-icon');
        if (arrow && item.querySelector('ul'))
            arrow.src = expanded ? options.collapseIcon : options.expandIcon;
    }

    function render(nodes, level, options) {
        var list = document.createElement('ul');
        list.className = 'list-group';
        nodes.forEach(function (node) {
            var item = document.createElement('li');
            item.className = 'list-group-item node-tree';
            var row = document.createElement('div');
            row.className = 'node-row';
            row.style.paddingLeft = (level * 16) + 'px';
            var arrow = document.createElement('img');
            arrow.className = 'expand-icon';
            row.appendChild(arrow);
            if (node.icon) {
                var icon = document.createElement('img');
                icon.className = 'icon';
                icon.src = node.icon;
                row.appendChild(icon);
            }
            var text = document.createElement(options.enableLinks && node.href ? 'a' : 'span');
            text.className = 'node-text';
            text.textContent = node.text;
            if (text.tagName === 'A') {
                text.href = node.href;
                if (node.target)
                    text.target = node.target;
            }
            row.appendChild(text);
            item.appendChild(row);
            list.appendChild(item);
            if (node.nodes && node.nodes.length) {
                item.appendChild(render(node.nodes, level + 1, options));
                arrow.addEventListener('click', function () {
                    setExpanded(item, !item.classList.contains('expanded'), options);
                });
                setExpanded(item, level + 1 < options.levels, options);
            } else {
                arrow.style.visibility = 'hidden';
            }
            if (options.highlightSelected) {
                text.addEventListener('click', function () {
                    Array.prototype.forEach.call(document.querySelectorAll('.node-selected'), function (selected) {
                        selected.classList.remove('node-selected');
                    });
                    row.classList.add('node-selected');
                });
            }
        });
        return list;
    }

    var methods = {
        expandAll: function (tree, options) {
            Array.prototype.forEach.call(tree.querySelectorAll('.node-tree'), function (item) { setExpanded(item, true, options); });
        },
        collapseAll: function (tree, options) {
            Array.prototype.forEach.call(tree.querySelectorAll('.node-tree'), function (item) { setExpanded(item, false, options); });
        },
        clearSearch: function (tree) {
            Array.prototype.forEach.call(tree.querySelectorAll('.search-result'), function (row) { row.classList.remove('search-result'); });
        },
        search: function (tree, options, pattern) {
            methods.clearSearch(tree);
            pattern = (pattern || '').toLowerCase();
            Array.prototype.forEach.call(tree.querySelectorAll('.node-text'), function (text) {
                if (!pattern || text.textContent.toLowerCase().indexOf(pattern) < 0)
                    return;
                text.parentNode.classList.add('search-result');
                for (var item = text.parentNode.parentNode.parentNode.parentNode; item && item !== tree; item = item.parentNode.parentNode)
                    setExpanded(item, true, options);
            });
        }
    };

    $.fn.treeview = function (options, argument) {
        return this.each(function () {
            if (typeof options === 'string') {
                methods[options](this, this.treeviewOptions, argument);
                return;
            }
            this.treeviewOptions = options;
            this.classList.add('treeview');
            this.innerHTML = '';
            this.appendChild(render(options.data, 0, options));
        });
    };
})(jQuery);
