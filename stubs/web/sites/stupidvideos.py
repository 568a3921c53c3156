"""Stand-in for StupidVideos (www.stupidvideos.com): video pages (title and description meta
tags, the videoID script variable), the embed page whose player names the media file, the search
page and the .flv media."""
from html import escape
from urllib.parse import unquote
from server import site, catalogue, reply, media, matching, by_id

VIDEOS = catalogue('stupidvideos')
VIDEOS += [
    {'id': '4101', 'title': 'Stupid Cat Jumps', 'description': 'A cat misses the sofa.'},
    {'id': '4102', 'title': 'Skateboard Fail', 'description': 'A skater meets a wall.'},
    {'id': '4103', 'title': 'Stupid Dog Tricks', 'description': 'A dog chases its tail.'},
]


def page_path(v):
    return '/video/animals/%s/%s' % (v['id'], v['title'].replace(' ', '_'))


def find(id):
    return by_id(VIDEOS, id)


@site('stupidvideos.com', 'www.stupidvideos.com')
def stupidvideos(req):
    if req.path.startswith('/media/'):
        return media('stupidvideos-' + req.path[7:].rsplit('.', 1)[0], 'flv')
    if req.path.startswith('/embed/'):
        v = find(req.query.get('video'))
        return v and reply('<html><body><div id="p"></div><script>jwplayer("p").setup({ file: '
                           '"http://www.stupidvideos.com/media/%s.flv", width: 480 });</script></body></html>' % v['id'])
    if req.path.startswith('/search/'):
        return reply('<html><body>%s</body></html>' % ''.join(
            '<p><a href="%s">%s</a></p>' % (page_path(v), escape(v['title']))
            for v in matching(VIDEOS, unquote(req.path[8:]))))
    parts = req.path.split('/')
    v = find(parts[3]) if len(parts) > 3 and parts[1] == 'video' else None
    if v:
        return reply('<html><head><meta name="title" content="%s"><meta name="description" content="%s"></head>'
                     '<body><script>var videoID = \'%s\';</script></body></html>'
                     % (escape(v['title']), escape(v['description']), v['id']))
