// Suggestions d'une zone de texte : appelle la méthode de page (POST JSON {"term": ...}) et remplit la datalist
function suggerer(boite, methode, liste) {
    var x = new XMLHttpRequest();
    x.open('POST', location.pathname + '/' + methode);
    x.setRequestHeader('Content-Type', 'application/json; charset=utf-8');
    x.onload = function () {
        var d = JSON.parse(x.responseText).d, l = document.getElementById(liste);
        l.innerHTML = '';
        for (var i = 0; i < d.length; i++) { var o = document.createElement('option'); o.value = d[i]; l.appendChild(o); }
    };
    x.send(JSON.stringify({ term: boite.value }));
}
