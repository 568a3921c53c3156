"""Stand-in for clipmoon.com, as the ClipMoon extension reads it: a video page
(/videos/{key}/{slug}.html) with its Title and Description meta tags, the player page
(/flvplayer.php?viewkey={key}) naming the FLV file, the media, and the search
(/search_result2.php?search_id=...)."""
import html
from server import site, catalogue, reply, media, matching

VIDEOS = catalogue('clipmoon')
VIDEOS += [
    {'id': 'd4e1f0a2', 'slug': 'parrot-sings-opera', 'title': 'Parrot Sings Opera',
     'description': 'A grey parrot hits the high note.'},
    {'id': 'b7c3e9f1', 'slug': 'baby-laughs-at-paper', 'title': 'Baby Laughs at Paper',
     'description': 'Tearing paper never gets old.'},
    {'id': 'a9f2c6d3', 'slug': 'parrot-dances-salsa', 'title': 'Parrot Dances Salsa',
     'description': 'The parrot keeps time better than most.'},
]


def url(v):
    return 'http://www.clipmoon.com/videos/%s/%s.html' % (v['id'], v['slug'])


def page(v):
    e = html.escape
    return reply('<HTML><HEAD><TITLE>%s - ClipMoon</TITLE>\n'
                 '<META NAME="Title" CONTENT="%s">\n<META NAME="Description" CONTENT="%s">\n'
                 '<link rel="canonical" href="%s">\n</HEAD><BODY></BODY></HTML>'
                 % (e(v['title']), e(v['title']), e(v['description']), url(v)))


def player(v):
    return reply('<object><param name="movie" value="/flvplayer.swf">'
                 '<param name="FLVPath" Value="http://www.clipmoon.com/flv/%s.flv"></object>' % v['id'])


def search(query):
    rows = ''.join('<TR><TD><A href="%s">%s</A></TD></TR>\n' % (url(v), html.escape(v['title']))
                   for v in matching(VIDEOS, query))
    return reply('<HTML><BODY><TABLE>\n%s</TABLE></BODY></HTML>' % rows)


@site('clipmoon.com', 'www.clipmoon.com')
def clipmoon(req):
    if req.path == '/search_result2.php':
        return search(req.query.get('search_id'))
    for v in VIDEOS:
        if req.path == '/flvplayer.php' and req.query.get('viewkey') == v['id']:
            return player(v)
        if req.path == '/videos/%s/%s.html' % (v['id'], v['slug']):
            return page(v)
        if req.path == '/flv/%s.flv' % v['id']:
            return media('clipmoon-' + v['id'], 'flv')
    return None
